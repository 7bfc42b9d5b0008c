/*
 * Reuses plain objects of any class with a parameterless constructor that implements
 * IExPoolObject. Instances come from the overridable Create, are initialised with the shared data
 * from Initialize and are kept in _objectPool. Active pops a free one, growing by one if none is
 * free, and does nothing else to it. DeActive calls the object's Deactive before pushing it back.
 */
using System;
using System.Collections.Generic;

public class NsObjectPool<T> where T : class, IExPoolObject, new()
{
    protected List<T> _objectPool;
    protected Stack<T> _availableObjects;
    /// <summary>
    /// Passed to each new object's Initialize; it is null for objects made before Initialize is
    /// called.
    /// </summary>
    protected object _data;

    public NsObjectPool()
    {
        _objectPool = new List<T>();
        _availableObjects = new Stack<T>();
    }

    public void Initialize(int size, object data)
    {
        _data = data;
        SetSize(size);
    }

    public virtual void SetSize(int size)
    {
        if (size > _objectPool.Count)
        {
            int newSize = size - _objectPool.Count;
            for (int i = 0; i < newSize; ++i)
            {
                var NewObject = Create();
                // A null from Create stops growth, leaving fewer objects than asked for.
                if (null == NewObject)
                    return;

                NewObject.Initialize(_data);
                _objectPool.Add(NewObject);
                _availableObjects.Push(NewObject);
            }
        }
    }

    protected virtual T Create()
    {
        var target = new T();
        return target;
    }

    public T Active()
    {
        if (_availableObjects.Count == 0)
        {
            int newSize = _objectPool.Count;
            SetSize(newSize + 1);
        }
        var target = _availableObjects.Pop();

        return target;
    }

    public void DeActive(T target)
    {
        // Null, or an object already free, is ignored without a log, so returning an object twice
        // does not push it twice.
        if (null == target
            || _availableObjects.Contains(target))
        {
            return;
        }

        target.Deactive();
        _availableObjects.Push(target);
    }

    public void Destroy()
    {
        int size = _objectPool.Count;
        for (int i = 0; i < size; ++i)
        {
            T target = _objectPool[i];
            target.Destroy();
        }
        _objectPool.Clear();
        _availableObjects.Clear();
    }

    public void Reset()
    {
        // Makes every object free again without calling Deactive on any of them.
        _availableObjects.Clear();
        int size = _objectPool.Count;
        for (int i = 0; i < size; ++i)
        {
            T target = _objectPool[i];

            _availableObjects.Push(target);
        }
    }
}
