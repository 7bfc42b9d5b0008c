/*
 * Singleton that tracks billboard canvases and the debug info billboards placed on them. Canvases
 * register themselves through the setters and are held only by weak references, so a destroyed
 * canvas reads back as null. Debug billboards are allocated from a prefab path through the client
 * object manager and kept in a dictionary keyed by caller ID. They are parented under the debug
 * canvas when it exists and handed back to DeallocGameObject with the same path when removed.
 * Destroy and Reset both tear down the in-game and debug sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsBillboardUIManager : NsSingletonManaged<NsBillboardUIManager>
{
    #region Consts
    public const string BillboardPrefabPath_Player = "Prefab/UI/Play/PlayerBillboard";
    public const string BillboardPrefabPath_Npc = "Prefab/UI/Play/NpcBillboard";
    public const string BillboardPrefabPath_DebugInfo = "Prefab/UI/Play/DebugInfoBillboard";
    #endregion Consts

    #region Fields
    /// <summary>
    /// Maps a caller-chosen ID to its live debug billboard; one billboard per ID.
    /// </summary>
    private Dictionary<int, NsDebugInfoBillboardUI> _debugInfoBillboardUIList;

    /// <summary>
    /// Weak reference, so the manager never keeps a destroyed canvas alive.
    /// </summary>
    private System.WeakReference _billboardCanvas;
    private System.WeakReference _debugBillboardCanvas;
    #endregion Fields

    #region Properties
    public Dictionary<int, NsDebugInfoBillboardUI> debugInfoBillboardUIList { get { return _debugInfoBillboardUIList; } }
    public NsBillboardUI billboardCanvas
    {
        private get
        {
            if (null == _billboardCanvas)
            {
                return null;
            }

            return _billboardCanvas.Target as NsBillboardUI;
        }
        set
        {
            // A new wrapper is made on every assignment, even for null, and the getter then
            // returns null.
            _billboardCanvas = new System.WeakReference(value);
            Debug.Log("billboardUI 핸들러를 얻어왔습니다");
        }
    }
    public NsDebugBillboardUI debugBillboardCanvas
    {
        private get
        {
            if (null == _debugBillboardCanvas)
            {
                return null;
            }

            return _debugBillboardCanvas.Target as NsDebugBillboardUI;
        }
        set
        {
            _debugBillboardCanvas = new System.WeakReference(value);
            Debug.Log("Debug billboardUI 핸들러를 얻어왔습니다");
        }
    }
    #endregion Properties

    #region Constructors
    public NsBillboardUIManager()
    {
        _debugInfoBillboardUIList = new Dictionary<int, NsDebugInfoBillboardUI>();
    }
    #endregion Constructors

    #region NsBillboardUIManager Methods
    /// <summary>
    /// Billboard Canvas 삭제
    /// </summary>
    public void Destroy()
    {
        DestroyIngameBillboard();
        DestroyDebugBillboard();
    }

    public void Reset()
    {
        DestroyIngameBillboard();
        DestroyDebugBillboard();
    }

    public void DestroyIngameBillboard()
    {
    }

    public void DestroyDebugBillboard()
    {
        foreach (var info in _debugInfoBillboardUIList.Values)
        {
            string prefabPath = BillboardPrefabPath_DebugInfo;

            // Each object is returned under the same prefab path it was allocated with.
            NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject(prefabPath, info.gameObject);
        }
        // The dictionary is cleared after the loop because removing entries inside a foreach over
        // its values would throw.
        _debugInfoBillboardUIList.Clear();
    }
    #endregion NsBillboardUIManager Methods

    #region method for character
    public void AddPlayerBillboard(NsCharacterObject character, string nickName)
    {
    }

    public void AddNpcBillboard(NsCharacterObject character, string nickName)
    {
    }

    /// <summary>
    /// Returns null for an ID that is already present or when allocation fails. Otherwise it names,
    /// attaches and registers the object. For T = NsDebugInfoBillboardUI and gameID 7, the object
    /// is named "NsDebugInfoBillboardUI(id:7)". Without a registered canvas the object stays
    /// unparented but is still registered.
    /// </summary>
    private T AddBillboad<T>(Dictionary<int, T> list, string prefabPath, int gameID) where T : Component
    {
        if (list.ContainsKey(gameID))
        {
            NsLog.Warning("이미 활성화 중인 빌보드 입니다. player id:{0}", gameID);
            return null;
        }

        GameObject resource = NsSingletonManaged<NsClientObjectManager>.instance.AllocGameObject(prefabPath);

        if (null != resource)
        {
            resource.name = string.Format("{0}(id:{1})", typeof(T).ToString(), gameID);

            if (null != billboardCanvas)
            {
                NsUIUtil.Attach(billboardCanvas.gameObject, resource.gameObject);
            }

            T logic = resource.GetComponent<T>();
            list.Add(gameID, logic);

            return logic;
        }
        else
        {
            NsLog.Warning("빌보드 생성 실패 id:{0}", gameID);
        }

        return null;
    }

    public void RemoveCharacterBillboard(GameObjectType objectType, int gameId)
    {
    }

    public void SetHp(GameObjectType objectType, int gameId, float hp)
    {
    }

    public void SetEnable(GameObjectType objectType, int gameId, bool enable)
    {
    }

    /// <summary>
    /// 디버그 용으로 UI On/Off
    /// </summary>
    public void ToggleUI()
    {
        if (null != billboardCanvas)
        {
            // Flips activeSelf, so each call hides the canvas if it was shown and shows it if it
            // was hidden.
            billboardCanvas.gameObject.SetActive(!billboardCanvas.gameObject.activeSelf);
        }
    }

    public void SetAlpha(GameObjectType objectType, int gameId, float alpha)
    {
    }

    public void SetHaveMarble(int gameId, int count)
    {
    }
    #endregion method for character

    #region method for DebugInfo
    /// <summary>
    /// Duplicate IDs return silently. If the debug canvas has not registered yet, the billboard
    /// stays unparented; NsDebugBillboardUI.Awake attaches every listed billboard once it appears.
    /// </summary>
    public void AddDebugInfoBillboad(int id, NsBaseObject target)
    {
        if (_debugInfoBillboardUIList.ContainsKey(id))
            return;

        string prefabPath = BillboardPrefabPath_DebugInfo;

        GameObject resource = NsSingletonManaged<NsClientObjectManager>.instance.AllocGameObject(prefabPath);

        if (null != resource)
        {
            // The name comes from the target, so a target named "Orc" gives "debugInfo(Orc)". The
            // canvas attachment then groups by that name.
            resource.name = string.Format("debugInfo({0})", target.name);

            if (null != debugBillboardCanvas)
            {
                DebugBillboardAttachToCanvas(resource);
            }

            NsDebugInfoBillboardUI logic = resource.GetComponent<NsDebugInfoBillboardUI>();
            // Initialize runs before the billboard is stored, so any billboard in the dictionary
            // already has its target set.
            logic.Initialize(target);
            _debugInfoBillboardUIList.Add(id, logic);
        }
    }

    /// <summary>
    /// An unknown ID does nothing; a known one goes back to the object manager and leaves the
    /// dictionary.
    /// </summary>
    public void RemoveDebugInfoBillboad(int debugId)
    {
        NsDebugInfoBillboardUI logic = null;

        if (_debugInfoBillboardUIList.TryGetValue(debugId, out logic))
        {
            string prefabPath = BillboardPrefabPath_DebugInfo;

            NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject(prefabPath, logic.gameObject);
            _debugInfoBillboardUIList.Remove(debugId);
        }
    }

    /// <summary>
    /// Places the billboard under a child of the debug canvas whose name equals the billboard's
    /// name, creating that child when none is found. Targets with the same name therefore share one
    /// group.
    /// </summary>
    public void DebugBillboardAttachToCanvas(GameObject billboard)
    {
        // Transform.FindChild looks at direct children of the canvas only.
        Transform parentTransform = debugBillboardCanvas.transform.FindChild(billboard.name);

        if (null == parentTransform)
        {
            GameObject newGObject = new GameObject();
            newGObject.name = billboard.name;
            RectTransform newRectTransform = newGObject.AddComponent<RectTransform>();
            RectTransform debugBillboardCanvasRectTransform = debugBillboardCanvas.GetComponent<RectTransform>();

            // Anchors from (0,0) to (1,1) stretch the group over the whole canvas, so viewport
            // anchors set on billboards map to the full screen.
            newRectTransform.anchorMax = Vector2.one;
            newRectTransform.anchorMin = Vector2.zero;

            parentTransform = newGObject.transform;
            // With false, the local RectTransform values are kept rather than recomputed to
            // preserve a world position.
            newRectTransform.SetParent(debugBillboardCanvasRectTransform, false);
        }

        RectTransform parentRectTransform = parentTransform.GetComponent<RectTransform>();
        RectTransform billboardRectTransform = billboard.GetComponent<RectTransform>();

        // Also keeps local values, so anchors the billboard sets later are relative to the
        // full-canvas group.
        billboardRectTransform.SetParent(parentRectTransform, false);
    }

    /// <summary>
    /// Unknown IDs are ignored; otherwise only the billboard's GameObject active state changes.
    /// </summary>
    public void SetEnableDebugInfo(int id, bool enable)
    {
        NsDebugInfoBillboardUI logic = null;

        if (_debugInfoBillboardUIList.TryGetValue(id, out logic))
        {
            logic.gameObject.SetActive(enable);
        }
    }
    #endregion method for DebugInfo
}
