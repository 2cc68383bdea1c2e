/*
 * Shows the shared animation's current frame number in the Canvas/FrameText label after each
 * frame's updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class textFrameCounter : MonoBehaviour
{
    private void Start()
    {
    }

    private void LateUpdate()
    {
        Text displayText = GameObject.Find("Canvas/FrameText").GetComponent<Text>();
        displayText.text = "Frame " + rootLogic.BoosterManager.Animation.CurrentFrame;
    }

}
