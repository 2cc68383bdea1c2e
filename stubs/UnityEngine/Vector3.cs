// Stand-in for the Unity engine: Vector3, with only the members that the scripts, the example and
// Transform call.
namespace UnityEngine
{
    /// <summary>
    /// A point or a direction. The math is handed on to System.Numerics.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude
        {
            get { return ToNumerics().Length(); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return FromNumerics(a.ToNumerics() + b.ToNumerics());
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return FromNumerics(a.ToNumerics() - b.ToNumerics());
        }

        public static Vector3 operator -(Vector3 a)
        {
            return FromNumerics(-a.ToNumerics());
        }

        internal System.Numerics.Vector3 ToNumerics()
        {
            return new System.Numerics.Vector3(x, y, z);
        }

        internal static Vector3 FromNumerics(System.Numerics.Vector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }
    }
}
