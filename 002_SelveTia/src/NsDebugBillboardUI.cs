/*
 * On Awake it registers itself as the manager's debug canvas and reparents every debug info
 * billboard already in the list, which covers billboards created before this canvas existed. On
 * destroy it has the manager release all debug billboards.
 */
using UnityEngine;

/// 중앙의 DebugInfo Billboard Canvas
public class NsDebugBillboardUI : MonoBehaviour
{
    private void Awake()
    {
        NsBillboardUIManager _billboardUIMgr = NsSingletonManaged<NsBillboardUIManager>.instance;

        if (null != _billboardUIMgr)
        {
            _billboardUIMgr.debugBillboardCanvas = this;

            foreach (NsDebugInfoBillboardUI bodyLogic in _billboardUIMgr.debugInfoBillboardUIList.Values)
            {
                _billboardUIMgr.DebugBillboardAttachToCanvas(bodyLogic.gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        NsBillboardUIManager instance = NsSingletonManaged<NsBillboardUIManager>.instance;
        instance.DestroyDebugBillboard();
    }
}
