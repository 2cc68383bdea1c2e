/*
 * Checks library pieces without the scene: the mirror-handed channel mapping, parsing of
 * colon-separated quaternion lines, the manager's log file and fallbacks, the animation's frame
 * bounds and override, and the pitch and yaw helpers. Parallel runs are off for the whole assembly
 * because the tests share static state such as Coordinates.CoordinateHanded, rootLogic's fields,
 * the scene list and one TCP port.
 */
using System.IO;
using System.Linq;
using Booster;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    /// <summary>
    /// Items are x,y,z,w in that order, as the 0.1,0.2,0.3,0.9 case shows.
    /// </summary>
    protected const string Identity = "0,0,0,1";

    [Fact]
    public void MirrorHandedSwapsTheArmChannels()
    {
        var set = new BoosterQuaternionSet();
        set.SetQuaternionFrame(new BoosterManager().ParseQuaternion("0,0,0.1,1:0,0,0,1:0.2,0,0,1:0,0.3,0,1:0,0,0.4,1:0.5,0,0,1"));
        var rightShoulder = set.GetLocalQuaternion(set.RightShoulderChannel, 0);
        // The handedness is static, so the finally block restores it for later tests.
        Coordinates.CoordinateHanded = CoordinateHandedEnum.MirrorHanded;
        try
        {
            // Mirroring keeps channels 0 and 1 and swaps 2 with 4 and 3 with 5, so the left
            // shoulder reads the right shoulder's data.
            Assert.Equal(new[] { 0, 1, 4, 5, 2, 3 }, Enumerable.Range(0, 6).Select(set.GetHandedChannel));
            Assert.Equal(rightShoulder, set.GetLocalQuaternion(set.LeftShoulderChannel, 0));
        }
        finally
        {
            Coordinates.CoordinateHanded = CoordinateHandedEnum.NormalHanded;
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Enumerable.Range(0, 6).Select(set.GetHandedChannel));
    }

    [Fact]
    public void ParseQuaternionTakesFourComponentItemsAndIsValidWithSix()
    {
        var manager = new BoosterManager();
        var six = string.Join(":", Enumerable.Repeat(Identity, 6));

        var frame = manager.ParseQuaternion("0.1,0.2,0.3,0.9:" + string.Join(":", Enumerable.Repeat(Identity, 5)));
        Assert.True(frame.IsValid);
        Assert.Equal(new Quaternion(0.1f, 0.2f, 0.3f, 0.9f), frame.Quaternions[0]);
        // An item without four components is skipped.
        Assert.True(manager.ParseQuaternion("1,2,3:" + six + ":1,2,3,4,5").IsValid);
        // A bad number ends the line.
        var broken = manager.ParseQuaternion(Identity + ":0,x,0,1:" + six);
        Assert.Single(broken.Quaternions);
        Assert.False(broken.IsValid);
        // Seven items fail just as one does, so a frame is valid only with exactly six items left
        // after skipped ones are dropped.
        Assert.False(manager.ParseQuaternion(Identity + ":" + six).IsValid);
    }

    [Fact]
    public void ManagerWritesItsLogAndFallsBackForCharacterQuaternions()
    {
        var manager = new BoosterManager();
        manager.WriteDebugInfo("first");
        manager.WriteDebugInfo("second");
        // Each call adds one line to log.dbg in the working folder, in call order.
        Assert.Equal(new[] { "first", "second" }, File.ReadAllLines("log.dbg"));

        // No data gives identity; out of range gives the recording's frame 0.
        Assert.Equal(Quaternion.identity, manager.GetCharacterLocalQuaterion(2));
        manager.Initialize();
        // Frame -1 is out of range. The NotEqual check makes sure the fallback to frame 0 is not
        // mistaken for identity.
        manager.Animation.CurrentFrame = -1;
        var firstFrame = manager.Animation.QuaternionSet.GetLocalQuaternion(2, 0);
        Assert.NotEqual(Quaternion.identity, firstFrame);
        Assert.Equal(firstFrame, manager.GetCharacterLocalQuaterion(2));

        // Out of range with an override frame gives the override.
        manager.Animation.SetBoosterQuaternionFrame(manager.ParseQuaternion("0,0,0.7071068,0.7071068:" + string.Join(":", Enumerable.Repeat(Identity, 5))));
        var pelvis = manager.GetCharacterLocalQuaterion(0);
        // The input (0, 0, 0.7071, 0.7071) comes back with y -0.7071 and w 0.7071: the channel's z
        // shows up as negated y.
        Assert.Equal(-0.7071068f, pelvis.y, 0.001f);
        Assert.Equal(0.7071068f, pelvis.w, 0.001f);
    }

    [Fact]
    public void AnimationKeepsItsFrameInRangeAndPlaysAgainWhenCleared()
    {
        var animation = new BoosterAnimation { NumFrames = 3 };
        animation.SetCurrentFrame(2);
        animation.SetCurrentFrame(3);
        animation.SetCurrentFrame(-1);
        // With three frames, only 0..2 is accepted, so 3 and -1 leave the frame at 2.
        Assert.Equal(2, animation.CurrentFrame);

        var frame = new BoosterManager().ParseQuaternion("0.1,0,0,1:0.2,0,0,1:0.3,0,0,1:0.4,0,0,1:0.5,0,0,1:0.6,0,0,1");
        frame.IsolateQuaternion(6);
        Assert.Equal(0.6f, frame.Quaternions[5].x);
        frame.IsolateQuaternion(2);
        // Index 6 is past the six channels and changes nothing. Index 2 zeroes every other
        // channel's x, and only x is checked here.
        Assert.Equal(new[] { 0f, 0f, 0.3f, 0f, 0f, 0f }, frame.Quaternions.Select(quaternion => quaternion.x));

        animation.SetBoosterQuaternionFrame(frame);
        Assert.True(animation.Update(true));
        Assert.Equal(2, animation.CurrentFrame);
        animation.ClearBoosterQuaternionFrame(frame);
        Assert.True(animation.Update(true));
        // While an override frame is set, Update reports true but stays on frame 2. Once it is
        // cleared, playback steps and wraps from 2 to 0.
        Assert.Equal(0, animation.CurrentFrame);
    }

    [Fact]
    public void VectorsGivePitchAndYawInDegrees()
    {
        var origin = new Vector3(1f, 1f, 1f);
        Assert.Equal(45.0, Coordinates.VectorsToPitch(origin, new Vector3(1f, 2f, 2f)), 3);
        // Offsets are target minus origin. (0, 1, 1) climbs 1 over 1, giving 45. (-1, 0, √3) lies
        // 30 degrees toward -x from +z, giving -30. (-1, 0, -1) gives -135, and equal points give
        // 0.
        Assert.Equal(-30.0, Coordinates.VectorsToYaw(origin, new Vector3(0f, 1f, 1f + (float)System.Math.Sqrt(3.0))), 3);
        Assert.Equal(-135.0, Coordinates.VectorsToYaw(origin, new Vector3(0f, 1f, 0f)), 3);
        Assert.Equal(0.0, Coordinates.VectorsToPitch(origin, origin));
        Assert.Equal(0.0, Coordinates.VectorsToYaw(origin, origin));
    }
}
