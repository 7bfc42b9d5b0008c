/*
 * Keeps one pool of track controllers per integer key, which the track manager sets to the script
 * index, so controllers built from one script are reused across owners.
 */
using System.Collections.Generic;

public class NsAnimationPoolManager
{
	private Dictionary<int, NsObjectPool<NsAnimationTrackController>> _poolMap;

	public NsAnimationPoolManager()
	{
        _poolMap = new Dictionary<int, NsObjectPool<NsAnimationTrackController>>();
	}

    /// <summary>
    /// Null when no pool exists for the key; otherwise whatever the pool hands out.
    /// </summary>
    public NsAnimationTrackController ActiveObject(int key)
    {
        NsObjectPool<NsAnimationTrackController> pool;
        if (_poolMap.TryGetValue(key, out pool) == false)
        {
            return null;
        }
            
        return pool.Active();
    }

	/// <summary>
	/// An existing pool for the key is only resized, so the script is used just the first time a
	/// key is seen.
	/// </summary>
	public void Create(int key, int size, NsAnimationScript script)
	{
        NsObjectPool<NsAnimationTrackController> pool;
        if (this._poolMap.TryGetValue(key, out pool))
		{
            pool.SetSize(size);
		}
		else
		{
            this.CreatePool(key, size, script);
		}
	}

    private NsObjectPool<NsAnimationTrackController> CreatePool(int key, int size, NsAnimationScript script)
	{
        NsObjectPool<NsAnimationTrackController> pool = new NsObjectPool<NsAnimationTrackController>();
        pool.Initialize(size, script);

        this._poolMap.Add(key, pool);

        return pool;
    }

    public void DeactiveObject(int key, NsAnimationTrackController controller)
    {
        NsObjectPool<NsAnimationTrackController> pool;
        if (_poolMap.TryGetValue(key, out pool) == false)
        {
            return;
        }

        pool.DeActive(controller);
    }

    /// <summary>
    /// Destroys every pool and empties the map, whereas Reset keeps the pools and their keys.
    /// </summary>
    public void Destroy()
    {
        foreach (KeyValuePair<int, NsObjectPool<NsAnimationTrackController>> kvp in _poolMap)
        {
            kvp.Value.Destroy();
        }

        _poolMap.Clear();
    }

    public void Reset()
    {
        foreach (KeyValuePair<int, NsObjectPool<NsAnimationTrackController>> kvp in _poolMap)
        {
            kvp.Value.Reset();
        }
    }
}
