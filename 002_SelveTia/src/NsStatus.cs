/*
 * Holds a numeric stat with base, maximum and minimum bounds, plus a current value that currValue
 * scales by a revision ratio. Every change goes through CheckBounds. With over-value checking on,
 * any amount past a bound is stored and added into the next change instead of being lost.
 * ChangeStatus rebinds the bounds and can carry the current offset from the old base over to the
 * new one.
 */
using UnityEngine;

//--------------------------------------------------
[System.Serializable]
public class NsStatus
{
    float    _baseValue;
    float    _maxValue;
    float    _minValue;
    float    _currValue;

    float _revisionRatio = 0;
    float _overValue = 0;

    bool _isCheckOverValue = false;

    //--------------------------------------------------
    public float currValue
    {
        get { return _currValue * _revisionRatio; }
    }

    //--------------------------------------------------
    public void Reset()
    {
        _revisionRatio = 1f;
        _overValue = 0f;

        _currValue = _baseValue;
    }

    //--------------------------------------------------
    public void ChangeStatus(float baseValue, float maxValue, float minValue, bool isKeepCurrent, bool isCheckOverValue)
    {
        // Keeps the offset from the old base. With base 100 and current 80, the offset is -20, so
        // a new base of 150 gives 130.
        float currValue = _currValue - _baseValue;

        _baseValue = baseValue;
        _maxValue = maxValue;
        _minValue = minValue;

        _isCheckOverValue = isCheckOverValue;

        if( isKeepCurrent )
        {
            ChangeValue(_baseValue + currValue);
        }
        else
        {
            _currValue = _baseValue;
            _revisionRatio = 1f;
        }
    }

    //--------------------------------------------------
    public void ChangeValue(float val)
    {
        _currValue = CheckBounds( val );
    }

    public void ChangeValueAdd(float val)
    {
        ChangeValue(_currValue + val);
    }


    //--------------------------------------------------
    float CheckBounds(float val)
    {
        float value = val;

        if(_isCheckOverValue)
        {
            value += _overValue;
            _overValue = 0;

            // With max 100, a value of 120 is stored as 100 with 20 carried over. A following
            // ChangeValue(90) becomes 110, which again yields 100 with 10 carried.
            if(value > _maxValue)
            {
                _overValue = value - _maxValue;
                value = _maxValue;
            }
            else if(value < _minValue)
            {
                // Below the minimum the carry is negative. For example, -5 with min 0 stores 0 and
                // subtracts 5 from the next change.
                _overValue = value - _minValue;
                value = _minValue;
            }
        }
        else
        {
            if(value > _maxValue)
                value = _maxValue;

            else if(val < _minValue)
                value = _minValue;
        }

        return value;
    }

    //--------------------------------------------------
    public void SetRevisionRatio(float ratio)
    {
        _revisionRatio = ratio;
    }

    public float GetCurrValueRatio()
    {
        // Relative to the base, not the maximum. With a base of 0, the float division gives
        // infinity or NaN.
        return currValue / _baseValue;
    }

}
