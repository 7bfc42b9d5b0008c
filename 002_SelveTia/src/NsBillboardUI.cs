/*
 * On Awake this component registers itself as the billboard manager's in-game canvas, and on
 * destroy it asks the manager to clear in-game billboards.
 */
using UnityEngine;

/// playerinfo 출력을 위한 붙이는곳
public class NsBillboardUI : MonoBehaviour
{
    private void Awake()
    {
        NsBillboardUIManager _billboardUIMgr = NsSingletonManaged<NsBillboardUIManager>.instance;

        if (null != _billboardUIMgr)
        {
            _billboardUIMgr.billboardCanvas = this;
        }
    }

    private void OnDestroy()
    {
        NsSingletonManaged<NsBillboardUIManager>.instance.DestroyIngameBillboard();
    }
}
