/*
 * Drives the upper-back bone from the shared animation: it registers a "pelvis" color level, then
 * each physics step applies that level plus the upper-chest and pelvis rotations through its
 * helper.
 */
using UnityEngine;

public class upperBackBone : MonoBehaviour
{
    #region Script Variables
    protected BoosterTransformHelper Helper = new BoosterTransformHelper() { HelperName = "UpperBack" };
    #endregion

    #region Interface
    // Use this for initialization
    void Start()
    {
        Helper.Initialize(GetComponent<Renderer>(), transform);
        // Start runs before this script's first FixedUpdate, so the name is registered before it
        // is read.
        rootLogic.BoosterManager.AddJointColorLevel("pelvis");
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        var level = rootLogic.BoosterManager.GetJointColorLevel("pelvis");
        Helper.SetJointColorLevel(level);
        var anim = rootLogic.BoosterManager.Animation;
        Helper.Update(transform, anim.GetUpperChestQuat(), anim.GetChannelQuat(anim.PelvisChannel));
    }
    #endregion
}
