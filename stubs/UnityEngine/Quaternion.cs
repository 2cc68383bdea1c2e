// Stand-in for the Unity engine: Quaternion, with only the members that the scripts, the example
// and Transform call.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A rotation, in Unity's conventions: angles in degrees, Euler angles applied z about Z, then
    /// x about X, then y about Y. The math is handed on to System.Numerics.
    /// </summary>
    public struct Quaternion
    {
        private const float Deg2Rad = MathF.PI / 180f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        /// <summary>
        /// Degrees about X, Y and Z, each in 0..360. At a pitch of +-90 degrees the roll is 0 and
        /// the whole turn about the vertical is given as yaw.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                var q = System.Numerics.Quaternion.Normalize(ToNumerics());
                float sinPitch = Math.Clamp(2f * (q.W * q.X - q.Y * q.Z), -1f, 1f);
                if (MathF.Abs(sinPitch) > 0.999999f)
                {
                    return Degrees(MathF.Asin(sinPitch), MathF.Atan2(2f * (q.W * q.Y - q.X * q.Z), 1f - 2f * (q.Y * q.Y + q.Z * q.Z)), 0f);
                }
                return Degrees(MathF.Asin(sinPitch),
                    MathF.Atan2(2f * (q.X * q.Z + q.W * q.Y), 1f - 2f * (q.X * q.X + q.Y * q.Y)),
                    MathF.Atan2(2f * (q.X * q.Y + q.W * q.Z), 1f - 2f * (q.X * q.X + q.Z * q.Z)));
            }
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return FromNumerics(System.Numerics.Quaternion.Inverse(rotation.ToNumerics()));
        }

        /// <summary>
        /// A zero axis has no direction and gives identity.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            if (axis.magnitude == 0f)
            {
                return identity;
            }
            var unitAxis = System.Numerics.Vector3.Normalize(axis.ToNumerics());
            return FromNumerics(System.Numerics.Quaternion.CreateFromAxisAngle(unitAxis, angle * Deg2Rad));
        }

        /// <summary>
        /// Gives the angle in degrees and a unit axis. Identity gives 0 about the X axis.
        /// </summary>
        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            var q = System.Numerics.Quaternion.Normalize(ToNumerics());
            float sinHalf = new System.Numerics.Vector3(q.X, q.Y, q.Z).Length();
            angle = 2f * MathF.Atan2(sinHalf, q.W) / Deg2Rad;
            axis = sinHalf > 0f ? new Vector3(q.X / sinHalf, q.Y / sinHalf, q.Z / sinHalf) : new Vector3(1f, 0f, 0f);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return FromNumerics(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return FromNumerics(lhs.ToNumerics() * rhs.ToNumerics());
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return Vector3.FromNumerics(System.Numerics.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));
        }

        private static Vector3 Degrees(float x, float y, float z)
        {
            return new Vector3(Wrap(x / Deg2Rad), Wrap(y / Deg2Rad), Wrap(z / Deg2Rad));
        }

        private static float Wrap(float degrees)
        {
            degrees = degrees % 360f + (degrees < 0f ? 360f : 0f);
            return degrees >= 360f ? 0f : degrees;
        }

        internal System.Numerics.Quaternion ToNumerics()
        {
            return new System.Numerics.Quaternion(x, y, z, w);
        }

        internal static Quaternion FromNumerics(System.Numerics.Quaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }
}
