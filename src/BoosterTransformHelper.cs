/*
 * Poses one bone object each physics step and tints it by joint color level. Initialize captures
 * the renderer's material and the starting local pose; Update resets to that pose and then applies
 * the animation rotation in world space, so rotations never accumulate across calls. Transform can
 * instead keep only selected Euler components, which the thigh scripts use to follow pelvis yaw
 * alone.
 */
using UnityEngine;

public class BoosterTransformHelper
{
    public string HelperName { get; set; }

    public Vector3 StartPosition { get; set; }

    public Vector3 StartAngles { get; set; }

    protected Renderer Renderer;

    protected Material DefaultMaterial;

    protected Quaternion LastQuaternion;

    protected int JointColorLevel = 0;

    protected int Count = 0;

    protected static float testAngle = 0;

    public void Initialize(Renderer renderer, Transform transform)
    {
        Renderer = renderer;
        if (Renderer != null)
        {
            // Kept so level 0 or any unknown level can restore the original look.
            DefaultMaterial = Renderer.material;
        }

        StartPosition = transform.localPosition;
        StartAngles = transform.localEulerAngles;
    }

    public void Update(Transform transform, Quaternion quat, Quaternion parentWorldQuat)
    {
        transform.localPosition = StartPosition;
        transform.localEulerAngles = StartAngles;

        Transform(transform, quat, parentWorldQuat, false, false, false);
    }

    public void UpdatePelvis(Transform transform, Quaternion quat, Quaternion parentWorldQuat)
    {
        transform.localPosition = StartPosition;
        transform.localEulerAngles = StartAngles;

        Transform(transform, quat, parentWorldQuat, false, false, false);
    }

    public void SetJointColorLevel(int level)
    {
        // Materials are reassigned only when the level changes, not on every step.
        if (level != JointColorLevel)
        {
            JointColorLevel = level;
            ApplyJointColorLevel();
        }
    }

    public void Transform(Transform transform, Quaternion quat, Quaternion parentWorldQuat, bool clearRoll, bool clearPitch, bool clearYaw)
    {
        if (!clearRoll && !clearPitch && !clearYaw)
        {
            // Set the rotation using AngleAxis instead of Euler to protect from weird rotations.
            Vector3 axis;
            float angle;
            quat.ToAngleAxis(out angle, out axis);
            // Rotates about the quaternion's axis taken in world coordinates, on top of the pose
            // already on the transform.
            transform.Rotate(axis, angle, Space.World);
        }
        else
        {
            // Uses the Euler Angles to Transform since we are going to be manipulating it.
            Vector3 euler = quat.eulerAngles;
            if (clearPitch)
            {
                // Example: Euler (10,45,5) with pitch and roll cleared becomes (0,45,0), a pure
                // 45-degree turn about world y.
                euler.x = 0.0f;
            }
            if (clearYaw)
            {
                euler.y = 0.0f;
            }
            if (clearRoll)
            {
                euler.z = 0.0f;
            }

            // Rotate with Euler angles applies z, then x, then y.
            transform.Rotate(euler, Space.World);
        }
    }

    protected void ApplyJointColorLevel()
    {
        if (Renderer != null)
        {
            // Levels 1, 2 and 3 pick the yellow, orange and red materials held on rootLogic.
            if (JointColorLevel == 1)
            {
                Renderer.material = rootLogic.YellowMaterial;
            }
            else if (JointColorLevel == 2)
            {
                Renderer.material = rootLogic.OrangeMaterial;
            }
            else if (JointColorLevel == 3)
            {
                Renderer.material = rootLogic.RedMaterial;
            }
            else
            {
                Renderer.material = DefaultMaterial;
            }
        }
    }
}
