/*
 * Holds camera settings (distance, rotation, zoom limits, speeds, look-at offset, control type)
 * with no behavior of its own.
 */
using UnityEngine;

public class NsCameraScript
{
    public string key;              // Key
    public int index;
    public float dist;
    public Vector3 rotate;
    public float zoomMin;
    public float zoomMax;
    public float mouseWheelSpeed;
    public float targetChangeSpd;
    public Vector3 lookAtOffsetPosition;
    public CameraControllType controlType;
}
