/*
 * Poses the left upper arm from the left shoulder channel each physics step and tints it by the
 * "lshoulder" color level.
 */
using UnityEngine;

public class leftShoulderBone : MonoBehaviour
{
    protected BoosterTransformHelper Helper = new BoosterTransformHelper()
    {
        HelperName = "LeftShoulder"
    };

    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
        rootLogic.BoosterManager.AddJointColorLevel("lshoulder");
    }

    void FixedUpdate()
    {
        int jointLevel = rootLogic.BoosterManager.GetJointColorLevel("lshoulder");
        Helper.SetJointColorLevel(jointLevel);

        Booster.BoosterAnimation anim = rootLogic.BoosterManager.Animation;
        // The rotation read is relative to the upper chest and is applied after resetting to the
        // start pose.
        Helper.Update(transform, anim.GetLeftShoulderQuat(), anim.GetChannelQuat(anim.UpperChestChannel));
    }
}
