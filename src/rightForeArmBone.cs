/*
 * Poses the right forearm from the right elbow channel each physics step and tints it by the
 * "relbow" color level.
 */
using UnityEngine;

public class rightForeArmBone : MonoBehaviour
{
    protected BoosterTransformHelper Helper = new BoosterTransformHelper()
    {
        HelperName = "RightElbow"
    };

    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
        // Registering in Start gives the key level 0 until something sets it.
        rootLogic.BoosterManager.AddJointColorLevel("relbow");
    }

    void FixedUpdate()
    {
        int jointLevel = rootLogic.BoosterManager.GetJointColorLevel("relbow");
        Helper.SetJointColorLevel(jointLevel);

        Booster.BoosterAnimation anim = rootLogic.BoosterManager.Animation;

        Helper.Update(transform, anim.GetRightElbowQuat(), anim.GetChannelQuat(anim.RightElbowChannel));
    }
}
