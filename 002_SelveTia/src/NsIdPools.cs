/*
 * Concrete ID pools for byte, 16-bit, unsigned and signed 32-bit, and 64-bit IDs. Each sets its
 * own invalid value. In Reset, each empties both lists and refills the free list with every ID
 * from start to end inclusive, in ascending order.
 */
using System;

public class NsIdPool8 : NsIdPool<byte>
{
    public NsIdPool8(byte startId, byte endId)
        : base(startId, endId)
    {
        // Set after the base constructor has already called Reset, so it is not read while the
        // list is filled.
        _invalidValue = 255;
    }

    public override void Reset()
    {
        _idPoolList.Clear();
        _allocatedIdList.Clear();
        // Bounds are inclusive: a range of 1 to 3 gives three free IDs, 1, 2 and 3.
        for (byte id = _startId; id <= _endId; ++id)
        {
            _idPoolList.Add(id);
        }
    }   
}

public class NsIdPool16 : NsIdPool<UInt16>
{
    public NsIdPool16(ushort startId, ushort endId)
        : base(startId, endId)
    {
        _invalidValue = 65535;
    }

    public override void Reset()
    {
        _idPoolList.Clear();
        _allocatedIdList.Clear();
        for (ushort id = _startId; id <= _endId; ++id)
        {
            _idPoolList.Add(id);
        }
    }    
}

public class NsIdPool32 : NsIdPool<UInt32>
{
    public NsIdPool32(uint startId, uint endId)
        : base(startId, endId)
    {
        _invalidValue = UInt32.MaxValue;
    }

    public override void Reset()
    {
        _idPoolList.Clear();
        _allocatedIdList.Clear();
        for (uint id = _startId; id <= _endId; ++id)
        {
            _idPoolList.Add(id);
        }
    }
}


public class NsIdPoolSigned32 : NsIdPool<Int32>
{
    public NsIdPoolSigned32(Int32 startId, Int32 endId)
        : base(startId, endId)
    {
        // The signed pool marks "no free ID" with -1, where the unsigned pools use their type's
        // maximum value.
        _invalidValue = -1;
    }

    public override void Reset()
    {
        _idPoolList.Clear();
        _allocatedIdList.Clear();
        for (Int32 id = _startId; id <= _endId; ++id)
        {
            _idPoolList.Add(id);
        }
    }
}

public class NsIdPool64 : NsIdPool<UInt64>
{
    public NsIdPool64(UInt64 startId, UInt64 endId)
        : base(startId, endId)
    {
        _invalidValue = UInt64.MaxValue;
    }

    public override void Reset()
    {
        _idPoolList.Clear();
        _allocatedIdList.Clear();
        for (UInt64 id = _startId; id <= _endId; ++id)
        {
            _idPoolList.Add(id);
        }
    }
}
