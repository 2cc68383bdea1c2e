// Stand-in for the Unity engine: Transform, with only the members that the scripts and the example
// call. Scale is not held.
namespace UnityEngine
{
    /// <summary>
    /// World values go through the parent chain: world rotation = parent rotation x local rotation,
    /// and world position = parent position + parent rotation x local position.
    /// </summary>
    public class Transform : Component
    {
        protected Quaternion LocalRotation = Quaternion.identity;

        public Transform parent { get; set; }

        public Vector3 localPosition { get; set; }

        public Vector3 localEulerAngles
        {
            get { return LocalRotation.eulerAngles; }
            set { LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.Rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.Rotation) * (value - parent.position); }
        }

        public Vector3 eulerAngles
        {
            get { return Rotation.eulerAngles; }
            set { Rotation = Quaternion.Euler(value); }
        }

        protected Quaternion Rotation
        {
            get { return parent == null ? LocalRotation : parent.Rotation * LocalRotation; }
            set { LocalRotation = parent == null ? value : Quaternion.Inverse(parent.Rotation) * value; }
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Rotate(Quaternion.Euler(eulers), relativeTo);
        }

        /// <summary>
        /// In world space the turn comes before the old rotation; in the object's own space, after.
        /// </summary>
        protected void Rotate(Quaternion rotation, Space relativeTo)
        {
            if (relativeTo == Space.World)
            {
                Rotation = rotation * Rotation;
            }
            else
            {
                LocalRotation = LocalRotation * rotation;
            }
        }
    }
}
