using UnityEngine;
using UnityEngine.UI;

public class textFrameCounter : MonoBehaviour
{
    private void Start()
    {
    }

    private void LateUpate()
    {
        // The label is found by its path under Canvas, so renaming either object breaks this
        // lookup.
        Text displayText = GameObject.Find("Canvas/FrameText").GetComponent<Text>();
    }

}
