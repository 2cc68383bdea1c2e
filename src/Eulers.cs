/*
 * Holds a rotation as roll, pitch and yaw angles in doubles.
 */
using UnityEngine;

public struct Eulers
{
    public double Roll;
    public double Pitch;
    public double Yaw;
}
