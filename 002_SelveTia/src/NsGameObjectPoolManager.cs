/*
 * Maps resource paths to GameObject pools so callers can create, take from and return to a pool by
 * path. Keys are the path's string hash, and every method looks a pool up the same way. Destroy
 * and Reset pass through to each pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsGameObjectPoolManager
{
    private Dictionary<int, NsGameObjectPool> _poolMap;

    public NsGameObjectPoolManager()
    {
        _poolMap = new Dictionary<int, NsGameObjectPool>();
    }

    public GameObject ActiveObject(string resourcePath)
    {
        NsGameObjectPool target;
        // A path with no pool yet gives null and a warning, so CreatePool must run first.
        if (_poolMap.TryGetValue(resourcePath.GetHashCode(), out target))
        {
            GameObject targetObject = target.Active();
            return targetObject;
        }
        else
        {
            NsLog.Warning("There is no created pool about : " + resourcePath);            
            return null;
        }        
    }

    public void CreatePool(string resourcePath, GameObject sourceObject, int size, string groupName = "")
    {
        NsGameObjectPool pool = null;
        // Calling again for a known path only grows that pool through SetSize and ignores the new
        // source object and group name.
        if (_poolMap.TryGetValue(resourcePath.GetHashCode(), out pool))
        {
            pool.SetSize(size);
            return;
        }

        pool = new NsGameObjectPool();
        pool.Initialize(sourceObject, size, groupName);
        _poolMap.Add(resourcePath.GetHashCode(), pool);
    }

    public void DeactiveObject(string resourcePath, GameObject target)
    {
        NsGameObjectPool pool;
        if (_poolMap.TryGetValue(resourcePath.GetHashCode(), out pool))
        {
            pool.DeActive(target);
        }
        else
        {
            NsLog.Error("Cannot find pool. resourcePath: {0}", resourcePath);
        }
    }

    public void Destroy()
    {
        foreach (var pair in _poolMap)
        {
            pair.Value.Destroy();
        }

        // Clearing the map after destroying lets the same paths be pooled anew.
        _poolMap.Clear();
    }

    public void Reset()
    {
        foreach (var pair in _poolMap)
        {
            pair.Value.Reset();
        }
    }


}
