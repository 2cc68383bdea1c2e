using UnityEngine;
using System;

namespace Booster
{
	public class Coordinates
	{
		public static CoordinateHandedEnum CoordinateHanded;

		public static double VectorsToPitch(Vector3 v0, Vector3 v1)
		{
			return VectorToPitch(v1 - v0);
		}

		public static double VectorsToYaw(Vector3 v0, Vector3 v1)
		{
			return VectorToYaw(v1 - v0);
		}

		public static double VectorToPitch(Vector3 v)
		{
			// A zero-length vector has no direction, so 0 is returned instead of dividing by zero.
			if (v.magnitude == 0)
			{
				return 0;
			}
			return Math.Asin(v.y / v.magnitude) * 180.0 / Math.PI;
		}

		public static double VectorToYaw(Vector3 v)
		{
			if (v.magnitude == 0)
			{
				return 0;
			}

			// Yaw is the angle of the vector projected onto the horizontal plane, from +Z toward +X.
			// Straight up or down gives cos(pitch)=0, and 0 is returned there.
			double pitch = Math.Asin(v.y / v.magnitude);

			if (Math.Cos(pitch) == 0)
			{
				return 0;
			}

			return Math.Atan2(v.x, v.z) * 180.0 / Math.PI;
		}
	}
}
