/*
 * Poses the left forearm from the left elbow channel each physics step and tints it by the
 * "lelbow" color level.
 */
using UnityEngine;

public class leftForeArmBone : MonoBehaviour
{
    protected BoosterTransformHelper Helper = new BoosterTransformHelper()
    {
        HelperName = "LeftElbow"
    };

    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
        // Registering in Start gives the key level 0 until something sets it.
        rootLogic.BoosterManager.AddJointColorLevel("lelbow");
    }

    void FixedUpdate()
    {
        int jointLevel = rootLogic.BoosterManager.GetJointColorLevel("lelbow");
        Helper.SetJointColorLevel(jointLevel);

        Booster.BoosterAnimation anim = rootLogic.BoosterManager.Animation;

        Helper.Update(transform, anim.GetLeftElbowQuat(), anim.GetChannelQuat(anim.LeftShoulderChannel));
    }
}
