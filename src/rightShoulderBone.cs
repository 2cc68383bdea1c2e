/*
 * Poses the right upper arm from the right shoulder channel each physics step and tints it by the
 * "rshoulder" color level.
 */
using UnityEngine;

public class rightShoulderBone : MonoBehaviour
{
    protected BoosterTransformHelper Helper = new BoosterTransformHelper()
    {
        HelperName = "RightShoulder"
    };

    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
        rootLogic.BoosterManager.AddJointColorLevel("rshoulder");
    }

    void FixedUpdate()
    {
        int jointLevel = rootLogic.BoosterManager.GetJointColorLevel("rshoulder");
        Helper.SetJointColorLevel(jointLevel);

        Booster.BoosterAnimation anim = rootLogic.BoosterManager.Animation;
        // The rotation read is relative to the upper chest and is applied after resetting to the
        // start pose.
        Helper.Update(transform, anim.GetRightShoulderQuat(), anim.GetChannelQuat(anim.UpperChestChannel));
    }
}
