/*
 * Turns the right thigh with the pelvis's yaw only, swinging its position around its parent's
 * origin so the leg follows the body's heading.
 */
using UnityEngine;

public class rightThighBone : MonoBehaviour
{
    protected BoosterTransformHelper Helper = new BoosterTransformHelper()
    {
        HelperName = "RightThigh"
    };

    protected Vector3 StartAngles;

    protected Vector3 StartPosition;

    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
        StartAngles = transform.localEulerAngles;
        StartPosition = transform.localPosition;
    }

    void FixedUpdate()
    {
        // Resetting the angles first keeps yaw from accumulating over steps.
        transform.localEulerAngles = StartAngles;

        Quaternion characterQ = rootLogic.BoosterManager.GetCharacterLocalQuaterion(0);

        Vector3 characterAngles = characterQ.eulerAngles;
        characterAngles.x = characterAngles.z = 0;

        // Example: yaw 90 degrees moves a start position of (-0.1,0,0) to (0,0,0.1).
        transform.localPosition = Quaternion.Euler(characterAngles) * StartPosition;

        Helper.Transform(transform, characterQ, Quaternion.identity, true, true, false);
    }
}
