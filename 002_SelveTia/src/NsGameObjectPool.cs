/*
 * Keeps hidden copies of one GameObject for reuse, so callers take and return instances instead of
 * instantiating each time. Initialize must run first: it keeps the source, builds a holder node
 * under the main script's pool hierarchy node and fills the pool through SetSize. Active pops a
 * free instance and grows the pool by one when none is free. DeActive and Reset hide instances and
 * push them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NsGameObjectPool
{
    /// <summary>
    /// Holds the source object without keeping it alive; its Target is read for the name given to
    /// each instance.
    /// </summary>
    WeakReference _source;
    private List<GameObject> _objectPool;
    private Stack<GameObject> _availableObjects;
    private GameObject _parentNode;
    private GameObject _groupNode;

    public NsGameObjectPool()
    {

    }

    public void Initialize(GameObject target, int size, string groupName = "")
    {
        if (null == target)
        {
            NsLog.Error("[GameObjectPool] target is null");
            return;
        }

        _source = new WeakReference(target);
        _objectPool = new List<GameObject>();
        _availableObjects = new Stack<GameObject>();

        _parentNode = new GameObject();
        _parentNode.name = target.name;
        var pool = NsSingletonBehaviour<NsMainScript>.instance.GetHierarchyNode(NsMainScript.HierarchyNodeType.Pool);
        Transform parentTransform = pool.transform;
        // With a group name, the holder sits under a child of the pool node with that name,
        // created here when absent, so pools sharing a group share one child.
        if (!string.IsNullOrEmpty(groupName))
        {
            var group = pool.transform.FindChild(groupName);
            if (null == group)
            {
                _groupNode = new GameObject();
                _groupNode.name = groupName;
                _groupNode.transform.SetParent(pool.transform);
                parentTransform = _groupNode.transform;
            }
            else
            {
                parentTransform = group;
            }            
        }
        
        _parentNode.transform.SetParent(parentTransform);

        SetSize(size);
    }

    public void SetSize(int size)
    {
        // Only grows: a size at or below the current count does nothing, e.g. SetSize(2) on a pool
        // of 5 keeps all 5.
        if (size > _objectPool.Count)
        {
            int newSize = size - _objectPool.Count;
            GameObject sourceObject = (GameObject)_source.Target;
            for (int i = 0; i < newSize; i++ )
            {
                GameObject NewObject = NsResourceManager.InstantiateDontDestroy<GameObject>(sourceObject);
                NewObject.SetActive(false);
                NewObject.name = sourceObject.name;
                NewObject.transform.SetParent(_parentNode.transform);
                _objectPool.Add(NewObject);
                _availableObjects.Push(NewObject);
            }
        }
    }

    public GameObject Active()
    {
        if(_availableObjects.Count == 0)
        {
            int newSize = _objectPool.Count;
            // Grows by exactly one, e.g. with 4 instances all handed out, SetSize(5) makes one
            // more, which is popped at once.
            SetSize(newSize + 1);
        }
        GameObject target = _availableObjects.Pop();
        target.SetActive(true);

        return target;
    }

    public void DeActive(GameObject target)
    {
        if(_availableObjects.Contains(target))
        {
            NsLog.Error("Pool do not contain target. targetName: {0}", target.name);
            return;
        }

        // Restores the hidden state, holder parent and source name, so an instance a caller moved
        // or renamed comes back like a fresh one.
        target.SetActive(false);
        target.transform.SetParent(_parentNode.transform);
        GameObject sourceObject = (GameObject)_source.Target;
        target.name = sourceObject.name;
        _availableObjects.Push(target);
    }
    
    public void Destroy()
    {
        int size = _objectPool.Count;
        for (int i = 0; i < size; ++i )
        {
            GameObject target = _objectPool[i];
            GameObject.DestroyImmediate(target);
        }
        GameObject.DestroyImmediate(_parentNode);
        GameObject.DestroyImmediate(_groupNode);
        _objectPool.Clear();
        _availableObjects.Clear();
    }

    public void Reset()
    {
        // Rebuilds the free stack from every instance, including ones still handed out, so
        // afterwards all are hidden and free and none is pushed twice.
        _availableObjects.Clear();
        int size =  _objectPool.Count;
        for (int i = 0; i < size; ++i)
        {
            GameObject target = _objectPool[i];
            target.SetActive(false);
            target.transform.SetParent(_parentNode.transform);
            GameObject sourceObject = (GameObject)_source.Target;
            target.name = sourceObject.name;

            _availableObjects.Push(target);
        }
    }
}
