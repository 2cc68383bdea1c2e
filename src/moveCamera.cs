/*
 * Orbits the camera around the world origin while the left mouse button is held, facing along the
 * orbit rotation so the origin stays roughly ahead.
 */
using UnityEngine;

public class moveCamera : MonoBehaviour
{
    protected float Pitch = 0.0f;
    protected float Distance = -3.5f;
    protected float Height = 0.9f;
    protected float Yaw = 180;

    void Start()
    {
        SetCamera(0.0f, 0.0f);
    }

    void LateUpdate()
    {
        if (Input.GetMouseButton(0))
        {
            float mouseX = Input.GetAxis("Mouse X");
            float mouseY = Input.GetAxis("Mouse Y");

            SetCamera(mouseX, mouseY);
        }
    }

    void SetCamera(float mouseX, float mouseY)
    {
        Yaw += mouseX * 8f;
        Pitch += mouseY * 4f;

        if (Pitch < -80.0f)
        {
            Pitch = -80.0f;
        }

        if (Pitch > 70f)
        {
            Pitch = 70.0f;
        }

        // Start yaw 180 places the camera at (-0.2,0.9,3.5) facing toward -z; pitch stays between
        // -80 and 70 degrees.
        transform.position = Quaternion.Euler(Pitch, Yaw, 0) * new Vector3(0.2f, Height, Distance);
        transform.eulerAngles = new Vector3(Pitch, Yaw, 0);
    }
}
