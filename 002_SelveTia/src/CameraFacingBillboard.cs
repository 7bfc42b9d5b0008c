/*
 * Each frame, turns the object to face along the camera's backward direction, using the camera's
 * up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;
    void Update()
    {

        transform.LookAt( transform.position + m_Camera.transform.rotation * Vector3.back, 
                          m_Camera.transform.rotation * Vector3.up );
    }
}
