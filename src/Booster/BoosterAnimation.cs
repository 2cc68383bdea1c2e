/*
 * Wraps a BoosterQuaternionSet with a frame cursor so bone scripts can read one rotation per
 * upper-body joint for the current frame. Update advances CurrentFrame by one per call while
 * playing, wrapping at NumFrames, and holds it still while the set carries a valid override frame.
 * Every joint getter reads QuaternionSet at CurrentFrame, so each bone sees the frame Update last
 * set until the next Update.
 */
using UnityEngine;

namespace Booster
{
	/// <summary>
	/// This class encapsulate playback of quaternions to work with Unity.
	/// It uses 6 channels of quaternions to drive the upperbody of a model including channel 0 for the root, which is normally the pelvis.
	/// </summary>
	public class BoosterAnimation
	{
		protected int Time;
		protected int Counter;

		/// <summary>
		/// Channel indices follow the order of quaternions on each loaded line: pelvis 0, upper
		/// chest 1, then left shoulder, left elbow, right shoulder and right elbow as 2 to 5.
		/// </summary>
		public int PelvisChannel = 0;
		public int UpperChestChannel = 1;
		public int LeftShoulderChannel = 2;
		public int LeftElbowChannel = 3;
		public int RightShoulderChannel = 4;
		public int RightElbowChannel = 5;

		public BoosterQuaternionSet QuaternionSet = new BoosterQuaternionSet();

		public BoosterAnimation()
		{
			CurrentFrame = 0;
		}

		public int NumFrames { get; set; }

		public int CurrentFrame { get; set; }

		public int CoordinateCounter
		{
			get { return Counter; }
		}

		public void SetBoosterQuaternionFrame(BoosterQuaternionFrame quaternionFrame)
		{
			QuaternionSet.SetQuaternionFrame(quaternionFrame);
		}

		public void ClearBoosterQuaternionFrame(BoosterQuaternionFrame quaternionFrame)
		{
			// An empty frame is not valid, so storing it turns override playback off and channel
			// data is read again.
			QuaternionSet.SetQuaternionFrame(new BoosterQuaternionFrame());
		}

		/// <summary>
		/// Out-of-range frames are ignored, which includes every frame when NumFrames is 0.
		/// </summary>
		public void SetCurrentFrame(int frame)
		{
			if (frame >= 0 && frame < NumFrames)
			{
				CurrentFrame = frame;
			}
		}

		public bool Update(bool isPlaying)
		{
			if (QuaternionSet.IsOverrideFrame)
			{
				return true;
			}

			if (NumFrames == 0)
			{
				return false;
			}

			if (!isPlaying)
			{
				return false;
			}

			// Wraps to the start: with NumFrames 3, frame 2 becomes 0.
			CurrentFrame = (CurrentFrame + 1) % NumFrames;

			return true;
		}

		public Quaternion GetChannelQuat(int channel)
		{
			// The channel is mapped through GetHandedChannel before the lookup.
			return QuaternionSet.GetChannelQuat(QuaternionSet.GetHandedChannel(channel), CurrentFrame);
		}

		public Quaternion GetPelvisQuat()
		{
			return QuaternionSet.GetLocalQuaternion(PelvisChannel, CurrentFrame);
		}

		public Quaternion GetUpperChestQuat()
		{
			// Local
			return QuaternionSet.GetLocalQuaternion(UpperChestChannel, CurrentFrame);
		}

		public Quaternion GetLeftShoulderQuat()
		{
			return QuaternionSet.GetLocalQuaternion(LeftShoulderChannel, CurrentFrame);
		}

		public Quaternion GetLeftElbowQuat()
		{
			return QuaternionSet.GetLocalQuaternion(LeftElbowChannel, CurrentFrame);
		}

		public Quaternion GetRightShoulderQuat()
		{
			return QuaternionSet.GetLocalQuaternion(RightShoulderChannel, CurrentFrame);
		}

		public Quaternion GetRightElbowQuat()
		{
			return QuaternionSet.GetLocalQuaternion(RightElbowChannel, CurrentFrame);
		}
	}
}
