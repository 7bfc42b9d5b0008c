/*
 * Base for integer ID allocators that hand out IDs from an inclusive range and take them back.
 * Subclasses fill the free list in Reset and set _invalidValue. Allocate moves the first free ID
 * to the allocated list, while Release and SetAllocateId move IDs between the two lists after
 * checking the range.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public abstract class NsIdPool<T>
{
    /// <summary>
    /// Returned by Allocate when no ID is free, so callers compare against it.
    /// </summary>
    public T _invalidValue { get; protected set; }

    protected List<T> _idPoolList;
    protected T _startId;
    protected T _endId;    
    protected List<T> _allocatedIdList;
    public List<T> allocatedIdList
    {
        get { return _allocatedIdList; }
    }

    public NsIdPool(T startId, T endId)
    {
        _startId = startId;
        _endId = endId;

        _idPoolList = new List<T>();
        _allocatedIdList = new List<T>();

        // Runs the subclass override during base construction, after the range fields it reads are
        // set.
        Reset();
    }

    public virtual void Reset()
    {
    }

    public T Allocate()
    {
        if (_idPoolList.Count == 0)
        {
            return _invalidValue;
        }        

        // After Reset the free list is ascending, so IDs come out lowest first, and released IDs
        // go to the end, e.g. in range 1..3, allocating 1 and releasing it leaves [2, 3, 1].
        var id = _idPoolList[0];
        _idPoolList.Remove(id);
        _allocatedIdList.Add(id);

        return id;
    }

    public void Release(T id)
    {
        // 유효하지 않은 아이디인지 검사를 하지 않아 체크를 한다.
        if (Comparer<T>.Default.Compare(_startId, id) > 0
            || Comparer<T>.Default.Compare(_endId, id) < 0 )
        {
            NsLog.Error("ID({0})는 잘못된 ID입니다.", id);
            return;
        }

        if (_idPoolList.Contains(id))
        {
            NsLog.Error("ID({0})는 할당되지 않은 ID입니다.", id);
            return;
        }

        _idPoolList.Add(id);
        _allocatedIdList.Remove(id);
    }

    /// <summary>
    /// Claims one chosen ID rather than the next free one, returning false when it is out of range
    /// or already taken.
    /// </summary>
    public bool SetAllocateId(T id)
    {
        if (Comparer<T>.Default.Compare(_startId, id) > 0
            || Comparer<T>.Default.Compare(_endId, id) < 0 )
        {
            NsLog.Error("ID({0})는 잘못된 ID입니다.", id);
            return false;
        }        

        if (_idPoolList.Contains(id))
        {
            _idPoolList.Remove(id);
            _allocatedIdList.Add(id);
            return true;
        }
        else
        {
            NsLog.Error("ID({0})는 이미 할당 된 ID입니다.", id);
            return false;
        }        
    }

    /// <summary>
    /// Resetting drops every allocation, so IDs held before the call count as free in the new
    /// range.
    /// </summary>
    public void ChangeRange(T startId, T endId)
    {
        _startId = startId;
        _endId = endId;

        Reset();
    }
}
