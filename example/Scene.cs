/*
 * Rebuilds the scene as named objects in a fixed order: the root script, the camera, a canvas with
 * two labels, and a bone hierarchy whose parents place each bone through the Transform chain.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that Unity would load: the root, the camera, the two labels and the
/// skeleton, each bone with a Renderer whose material is named Default.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The bones, in the order the view prints them.
    /// </summary>
    public static readonly string[] Bones =
    {
        "Pelvis", "UpperBack", "LeftShoulder", "LeftForeArm", "RightShoulder", "RightForeArm", "LeftThigh", "RightThigh"
    };

    public static void Build()
    {
        // GameObject.Find returns the first match in the scene, so objects left from an earlier
        // build would shadow the new ones.
        FrameLoop.Clear();
        new GameObject("Root").AddComponent<rootLogic>();
        new GameObject("Main Camera").AddComponent<moveCamera>();
        var canvas = new GameObject("Canvas");
        Child("ConnectText", canvas, new Vector3()).AddComponent<Text>();
        var frameText = Child("FrameText", canvas, new Vector3(0f, -30f, 0f));
        frameText.AddComponent<Text>();
        frameText.AddComponent<textFrameCounter>();

        // With identity rotations, Pelvis sits at (0, 1, 0), UpperBack at (0, 1.3, 0),
        // LeftShoulder at (-0.2, 1.45, 0) and LeftForeArm at (-0.5, 1.45, 0). The thighs have no
        // parent, so turning the pelvis does not move them through the chain.
        var pelvis = Bone<pelvisBone>("Pelvis", null, new Vector3(0f, 1f, 0f));
        var upperBack = Bone<upperBackBone>("UpperBack", pelvis, new Vector3(0f, 0.3f, 0f));
        var leftShoulder = Bone<leftShoulderBone>("LeftShoulder", upperBack, new Vector3(-0.2f, 0.15f, 0f));
        Bone<leftForeArmBone>("LeftForeArm", leftShoulder, new Vector3(-0.3f, 0f, 0f));
        var rightShoulder = Bone<rightShoulderBone>("RightShoulder", upperBack, new Vector3(0.2f, 0.15f, 0f));
        Bone<rightForeArmBone>("RightForeArm", rightShoulder, new Vector3(0.3f, 0f, 0f));
        Bone<leftThighBone>("LeftThigh", null, new Vector3(-0.1f, 0.95f, 0f));
        Bone<rightThighBone>("RightThigh", null, new Vector3(0.1f, 0.95f, 0f));
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.parent = parent?.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static GameObject Bone<T>(string name, GameObject parent, Vector3 localPosition) where T : MonoBehaviour, new()
    {
        var bone = Child(name, parent, localPosition);
        // Each bone gets its own Material named Default, and that is the name read back when no
        // tint is set.
        bone.AddComponent<Renderer>().material = new Material { name = "Default" };
        bone.AddComponent<T>();
        return bone;
    }
}
