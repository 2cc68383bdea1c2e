/*
 * Plain per-channel tracks of rotations or positions, indexed by frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Booster
{
	public class PositionChannelData
	{
		public List<Vector3> Positions = new List<Vector3>();
	}

	public class QuaternionChannelData
	{
		public List<Quaternion> Quaternions = new List<Quaternion>();

		public Quaternion GetQuaternion(int frame)
		{
			// Out-of-range frames, including any on an empty track, read as identity.
			if (frame < 0 || frame >= Quaternions.Count)
			{
				return Quaternion.identity;
			}

			return Quaternions[frame];
		}
	}
}
