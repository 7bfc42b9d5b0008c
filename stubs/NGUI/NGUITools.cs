// Stand-in for NGUI's helper classes NGUITools and NGUIMath.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null)
            return;
        if (obj is GameObject go)
            go.transform.SetParent(null);
        // Always deferred; NGUI uses DestroyImmediate when the application is not playing.
        Object.Destroy(obj);
    }
}

public static class NGUIMath
{
    public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
    {
        worldPos = uiCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(worldPos));
        if (relativeTo == null || relativeTo.parent == null)
            return worldPos;
        return relativeTo.parent.InverseTransformPoint(worldPos);
    }
}
