/*
 * Holds one frame's rotations; a frame counts as valid only with exactly six, one per channel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Booster
{
	public class BoosterQuaternionFrame
	{
		public List<Quaternion> Quaternions = new List<Quaternion>();

		public bool IsValid
		{
			get { return Quaternions.Count == 6; }
		}

		public void IsolateQuaternion(int index)
		{
			// Indices outside 0 to 5 do nothing; otherwise the list must already hold six entries.
			if (index < 0 || index > 5)
			{
				return;
			}

			for (int i = 0; i < 6; i++)
			{
				if (i == index)
				{
					continue;
				}

				Quaternions[i] = Quaternion.identity;
			}
		}
	}
}
