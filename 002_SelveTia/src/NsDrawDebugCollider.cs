/*
 * Camera post-render hook that draws the debug manager's shape list while its drawDebugCollider
 * flag is on. Each enabled shape refreshes its vertices and draws as a wireframe in its own color.
 * Destroying this component clears the manager's list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NsDrawDebugCollider
/// </summary>
public class NsDrawDebugCollider : MonoBehaviour
{
    private void Awake()
    {
    }

    private void OnPostRender()
    {
        if (!NsSingletonManaged<NsDebugInfoManager>.instance.drawDebugCollider)
            return;

        List<NsBaseDrawColliderShape> debugList = NsSingletonManaged<NsDebugInfoManager>.instance.debugInfoList;
        if (debugList.Count <= 0)
            return;

        GL.wireframe = true;

        foreach (NsBaseDrawColliderShape info in debugList)
        {
            if (!info.enable)
                continue;

            GL.Color(info.color);
            info.UpdateVertex();
            info.DrawCollider();
        }

        GL.End();

        // Wireframe mode is switched back off so rendering after this pass is not affected.
        GL.wireframe = false;
    }

    private void OnDestroy()
    {
        if (null == NsSingletonManaged<NsDebugInfoManager>.instance)
            return;

        NsSingletonManaged<NsDebugInfoManager>.instance.Clear();
    }
}
