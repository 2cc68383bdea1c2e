using System.Linq;
using Booster;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    protected const string Identity = "0,0,0,1";

    [Fact]
    public void MirrorHandedSwapsTheArmChannels()
    {
        var set = new BoosterQuaternionSet();
        set.SetQuaternionFrame(new BoosterManager().ParseQuaternion("0,0,0.1,1:0,0,0,1:0.2,0,0,1:0,0.3,0,1:0,0,0.4,1:0.5,0,0,1"));
        var rightShoulder = set.GetLocalQuaternion(set.RightShoulderChannel, 0);
        Coordinates.CoordinateHanded = CoordinateHandedEnum.MirrorHanded;
        try
        {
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
        Assert.False(manager.ParseQuaternion(Identity + ":" + six).IsValid);
    }
}
