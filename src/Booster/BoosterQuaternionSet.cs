/*
 * Stores per-channel rotation tracks and answers, for any channel and frame, that joint's rotation
 * relative to its parent joint. AddQuaternion normalizes raw input into SourceQuaternionChannels,
 * then ConvertQuaternionsToUnity writes axis-converted copies into QuaternionChannels, which every
 * lookup reads. A valid override frame set through SetQuaternionFrame replaces all channel data
 * and the frame index until an invalid frame is set. Lookups swap the left and right arm channels
 * when the global coordinate setting is not NormalHanded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Booster
{
	/// <summary>
	/// This class encapsulate calculations for quaternions to work with Unity.
	/// It uses 6 channels of quaternions to drive the upperbody of a model including channel 0 for the root, which is normally the pelvis.
	/// </summary>
	public class BoosterQuaternionSet
	{
		public int PelvisChannel = 0;
		public int UpperChestChannel = 1;
		public int LeftShoulderChannel = 2;
		public int LeftElbowChannel = 3;
		public int RightShoulderChannel = 4;
		public int RightElbowChannel = 5;
		public int TotalChannels = 6;

		/// <summary>
		/// Normalized input, kept apart from the converted tracks in QuaternionChannels that
		/// lookups use.
		/// </summary>
		protected List<QuaternionChannelData> SourceQuaternionChannels = new List<QuaternionChannelData>();
		protected List<QuaternionChannelData> QuaternionChannels = new List<QuaternionChannelData>();

		protected BoosterQuaternionFrame OverrideFrame = new BoosterQuaternionFrame();

		public BoosterQuaternionSet()
		{
			for (int i = 0; i < TotalChannels; i++)
			{
				QuaternionChannels.Add(new QuaternionChannelData());
				SourceQuaternionChannels.Add(new QuaternionChannelData());
			}
		}

		/// <summary>
		/// The call to set a frame will override any channel input and only play a single frame.
		/// This allows a programmable BVH animation for one joint (with the rest identity (valid zero) and only one channel is animated.
		/// </summary>
		public bool IsOverrideFrame
		{
			get { return OverrideFrame.IsValid; }
		}

		public void AddQuaternion(int channel, float x, float y, float z, float w)
		{
			Quaternion q = new Quaternion(x, y, z, w);
			// Example: (0,0,3,4) has length 5 and becomes (0,0,0.6,0.8).
			NormalizeQuaternion(ref q);
			SourceQuaternionChannels[channel].Quaternions.Add(q);
		}

		public void SetQuaternionFrame(BoosterQuaternionFrame quaternionFrame)
		{
			// The frame is converted in place, so the caller's object holds converted values
			// afterward; an invalid frame is stored unconverted and turns override off.
			ConvertQuaternionFrameToUnity(quaternionFrame);
			OverrideFrame = quaternionFrame;
		}

		public void ConvertQuaternionsToUnity()
		{
			// Converted entries are appended, so this runs after every AddQuaternion call; calling
			// it again would append every entry a second time.
			for (int i = 0; i < TotalChannels; i++)
			{
				QuaternionChannelData channel = SourceQuaternionChannels[i];
				for (int j = 0; j < channel.Quaternions.Count; j++)
				{
					Quaternion dq = ConvertQuaternionToUnity(channel.Quaternions[j], i == PelvisChannel, i == UpperChestChannel);
					QuaternionChannels[i].Quaternions.Add(dq);
				}
			}
		}

		public void ConvertQuaternionFrameToUnity(BoosterQuaternionFrame quaternionFrame)
		{
			if (!quaternionFrame.IsValid)
			{
				return;
			}

			for (int i = 0; i < quaternionFrame.Quaternions.Count; i++)
			{
				quaternionFrame.Quaternions[i] = ConvertQuaternionToUnity(quaternionFrame.Quaternions[i], i == PelvisChannel, i == UpperChestChannel);
			}
		}

		protected Quaternion ConvertQuaternionToUnity(Quaternion dq, bool isPelvis = false, bool isChest = false)
		{
			Vector3 axis;
			float angle;
			dq.ToAngleAxis(out angle, out axis);

			// Swapping y and z mirrors the axes, and negating the axis reverses the rotation
			// sense. Example: 90 degrees about (0,0,1) becomes 90 degrees about (0,-1,0).
			float temp = axis.z;
			axis.z = axis.y;
			axis.y = temp;

			axis = -axis;

			return Quaternion.AngleAxis(angle, axis);
		}

		public void NormalizeQuaternion(ref Quaternion q)
		{
			float mag = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			q.x = q.x / mag;
			q.y = q.y / mag;
			q.z = q.z / mag;
			q.w = q.w / mag;
		}

		public Quaternion GetChannelQuat(int channel, int frame)
		{
			return GetLocalQuaternion(channel, frame);
		}

		public Quaternion GetLocalQuaternion(int channel, int frame)
		{
			if (OverrideFrame.IsValid)
			{
				// For an Override Frame, we assume a BVH file - with a channel that is not the root,
				// so we expect that the root index 0 is channel 0 and we don't increment frames.
				return GetLocalQuaternionChannel(channel, frame);
			}

			if (QuaternionChannels[channel].Quaternions.Count == 0)
			{
				return Quaternion.identity;
			}

			// Example: with 100 stored rotations, frame 250 reads index 50; the parent channel is
			// read at the same index and gives identity if its track is shorter.
			frame = frame % QuaternionChannels[channel].Quaternions.Count;

			return GetLocalQuaternionChannel(channel, frame);
		}

		public int GetHandedChannel(int channel)
		{
			if (Coordinates.CoordinateHanded == CoordinateHandedEnum.NormalHanded)
			{
				return channel;
			}

			// Only arm channels swap; pelvis, upper chest and unknown channels map to themselves.
			if (channel == LeftShoulderChannel)
			{
				return RightShoulderChannel;
			}
			if (channel == LeftElbowChannel)
			{
				return RightElbowChannel;
			}
			if (channel == RightShoulderChannel)
			{
				return LeftShoulderChannel;
			}
			if (channel == RightElbowChannel)
			{
				return LeftElbowChannel;
			}

			return channel;
		}

		protected Quaternion GetLocalQuaternionChannel(int channel, int frame)
		{
			channel = GetHandedChannel(channel);

			// Each joint is resolved against its parent: elbow to shoulder, shoulder to upper
			// chest, and chest to pelvis; the pelvis is absolute and an unknown channel gives
			// identity.
			if (channel == PelvisChannel)
			{
				return GetLocalPelvisQuaternion(frame);
			}
			else if (channel == UpperChestChannel)
			{
				return GetLocalUpperChestQuaternion(frame);
			}
			else if (channel == LeftShoulderChannel)
			{
				return GetLocalLeftShoulderQuaternion(frame);
			}
			else if (channel == LeftElbowChannel)
			{
				return GetLocalLeftElbowQuaternion(frame);
			}
			else if (channel == RightShoulderChannel)
			{
				return GetLocalRightShoulderQuaternion(frame);
			}
			else if (channel == RightElbowChannel)
			{
				return GetLocalRightElbowQuaternion(frame);
			}

			return Quaternion.identity;
		}

		protected Quaternion GetLocalRightElbowQuaternion(int frame)
		{
			return GetRelativeQuaternion(RightElbowChannel, RightShoulderChannel, frame);
		}

		protected Quaternion GetLocalRightShoulderQuaternion(int frame)
		{
			return GetRelativeQuaternion(RightShoulderChannel, UpperChestChannel, frame);
		}

		protected Quaternion GetLocalLeftElbowQuaternion(int frame)
		{
			return GetRelativeQuaternion(LeftElbowChannel, LeftShoulderChannel, frame);
		}

		protected Quaternion GetLocalLeftShoulderQuaternion(int frame)
		{
			return GetRelativeQuaternion(LeftShoulderChannel, UpperChestChannel, frame);
		}

		protected Quaternion GetLocalUpperChestQuaternion(int frame)
		{
			return GetRelativeQuaternion(UpperChestChannel, PelvisChannel, frame);
		}

		protected Quaternion GetLocalPelvisQuaternion(int frame)
		{
			return GetBaseQuaternion(PelvisChannel, frame);
		}

		protected Quaternion GetRelativeQuaternion(int channel, int baseChannel, int frame)
		{
			// Example: a parent at 30 degrees and a child at 50 degrees about the same axis give
			// 20 degrees about that axis.
			return DifferenceBetweenQuaternions(GetBaseQuaternion(baseChannel, frame), GetBaseQuaternion(channel, frame));
		}

		protected Quaternion GetBaseQuaternion(int channel, int frame)
		{
			if (OverrideFrame.IsValid)
			{
				// Override entries are read by channel only; the frame argument has no effect
				// here.
				return OverrideFrame.Quaternions[channel];
			}

			return QuaternionChannels[channel].GetQuaternion(frame);
		}

		protected Quaternion DifferenceBetweenQuaternions(Quaternion q0, Quaternion q1)
		{
			// q1 * Inverse(q0) is the rotation that, applied after q0, gives q1.
			return q1 * Quaternion.Inverse(q0);
		}
	}
}
