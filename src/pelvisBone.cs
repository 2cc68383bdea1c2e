/*
 * Rotates the pelvis each physics step by the pelvis channel's absolute rotation after resetting
 * to its start pose, and registers no color level.
 */
using UnityEngine;

public class pelvisBone : MonoBehaviour
{
    protected BoosterTransformHelper Helper = new BoosterTransformHelper()
    {
        HelperName = "Pelvis"
    };

    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
    }

    void FixedUpdate()
    {
        Helper.UpdatePelvis(transform, rootLogic.BoosterManager.Animation.GetPelvisQuat(), Quaternion.identity);
    }
}
