/*
 * Keeps the list of debug collider outlines together with the ids that tie each one to a billboard
 * entry. Initialize must run before shapes are added, because it creates the list and loads the
 * sphere mesh that sphere shapes copy their vertices from. Ids come from a pool and go back to it
 * when a shape is removed or cannot be created. Enable, resize and retarget calls find the shape
 * by its id.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsDebugInfoManager : NsSingletonManaged<NsDebugInfoManager>
{
    private List<NsBaseDrawColliderShape> _debugInfoList;
    private Mesh _sphereMesh;

    private NsIdPool32 _debugIDPool = null;

    public NsDebugInfoManager()
    {
        // Every id handed out comes from this pool, which is built with the bounds 20000 and
        // 29999.
        _debugIDPool = new NsIdPool32(20000, 29999);
    }

    public List<NsBaseDrawColliderShape> debugInfoList
    {
        get { return _debugInfoList; }
    }

    public bool drawDebugCollider { get; set; }

    public Mesh sphereMesh
    {
        get
        {
            return _sphereMesh;
        }
    }

    public void Initialize()
    {
        _debugInfoList = new List<NsBaseDrawColliderShape>();

        // If the prefab does not load, the sphere mesh stays unset and sphere shapes made
        // afterwards have no mesh to read.
        GameObject drawShpereObj = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>("Prefab/Collider/sphereColliderPrefab", NsBundleInfo.PrefabCollider);

        if (null != drawShpereObj)
        {
            MeshFilter draw = drawShpereObj.GetComponent<MeshFilter>();
            _sphereMesh = draw.sharedMesh;
        }
    }

    public void ToggleDraw()
    {
        this.drawDebugCollider = !this.drawDebugCollider;
    }

    public uint AddDebugColliderInfo(NsBaseObject target, bool isFollowTarget, Collider collider, DrawColliderShape shapeType, ColorType colorType = ColorType.normal)
    {
        GameObject targetGameObject = target.gameObject;


        // A shape made without a target never refreshes its position, so its outline is placed
        // from its default global position of zero plus its center.
        if (!isFollowTarget)
        {
            targetGameObject = null;
        }

        uint id = _debugIDPool.Allocate();

        NsBaseDrawColliderShape drawShape = NsDrawColliderFactory.CreateDrawShape(id, targetGameObject, collider, shapeType, colorType);

        if (drawShape != null)
        {
            _debugInfoList.Add(drawShape);

            // A billboard entry is added only outside tool mode and only when the target's gameID
            // is not -1.
            if (false == NsSingletonBehaviour<NsMainScript>.instance._isTool && -1 != target.gameID)
            {
                NsSingletonManaged<NsBillboardUIManager>.instance.AddDebugInfoBillboad((int)id, target);
            }

            return id;
        }

        // The factory returned no shape, so the id goes back to the pool and uint.MaxValue tells
        // the caller that nothing was registered.
        _debugIDPool.Release(id);

        return uint.MaxValue;
    }

    public void RemoveDebugCollider(uint id)
    {
        var shape = _debugInfoList.Find((info) => { return id == info.id; });

        if (shape != null)
        {
            _debugInfoList.Remove(shape);
            _debugIDPool.Release(id);

            // The billboard entry is removed only when a shape with this id was found.
            NsSingletonManaged<NsBillboardUIManager>.instance.RemoveDebugInfoBillboad((int)id);
        }
    }

    /// <summary>
    /// 디버깅에 사용한 컬라이더 제거
    /// </summary>
    public void Clear()
    {
        if (null != _debugInfoList)
        {
            _debugInfoList.Clear();
        }

        _debugIDPool.Reset();
    }

    public void Destroy()
    {
        // The loop runs from the end because RemoveDebugCollider takes each entry out of the list
        // being walked.
        for (int i = _debugInfoList.Count - 1; i >= 0; i--)
        {
            RemoveDebugCollider(_debugInfoList[i].id);
        }
    }

    public void SetEnable(uint id, bool enable)
    {
        var shape = _debugInfoList.Find((info) => { return id == info.id; });

        if (shape != null)
        {
            shape.SetEnable(enable);
        }

        // The billboard entry is updated even when no shape with this id exists.
        NsSingletonManaged<NsBillboardUIManager>.instance.SetEnableDebugInfo((int)id, enable);
    }

    public void ChangeInfo(uint id, Vector3 size, Vector3 center, GameObject target)
    {
        var shape = _debugInfoList.Find((info) => { return id == info.id; });

        if (shape == null)
        {
            return;
        }

        shape.ChangeSize(size);
        shape.ChangeCenter(center);
        shape.ChangeTargetInfo(target);
    }
}
