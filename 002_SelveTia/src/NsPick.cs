/*
 * Casts a ray from the main camera through the mouse onto the ground layer and returns the hit
 * point. When the pointer is over UI or nothing is hit, it returns false and a zero point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NsPick
{
    public static bool PickGround(out Vector3 point)
    {
        //마우스가 UI,argmented UI를 가리키고 있다면
        if (null != EventSystem.current && EventSystem.current.IsPointerOverGameObject())
        {
            point = Vector3.zero;
            return false;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hitInfo;
        // The distance is unlimited, and only colliders in the ground layer mask count.
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, (int)NsUnityLayer.LayerMaskGroundCollider))
        {
            point = hitInfo.point;
            return true;
        }

        point = Vector3.zero;
        return false;
    }
}
