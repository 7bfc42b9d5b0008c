/*
 * Produces a camera or object shake one step per Update call. In Direction mode the offset swings
 * back and forth along a vector, and in RandomXY mode it jumps a random distance in one of eight
 * directions. Each step's offset is added to the target's localPosition and summed in _accumDisp.
 * When the time runs out that sum is subtracted, so the target returns where it began. Callers
 * start a shake with Initialize or InitiailzeXYRandom and then call Update each frame.
 */
using System;
using UnityEngine;

public class NsShakeManager
{
    enum ShakeType {
        Direction,
        RandomXY,
    };
    //Direction
    bool _isShaking;
    float _currentLength;
    Vector3 _currDir;
    Vector3 _currentPos;
    /// <summary>
    /// Sum of every offset applied during the current shake, taken back off the target when the
    /// shake ends.
    /// </summary>
    Vector3 _accumDisp = new Vector3();
    ShakeType _type;
    Transform _target;
    //Direction
    float _shakeLength;
    float _shakeVelocity;
    float _shakeMaxTime;
    //RandomXY
    int _shakePower;
    //RandomXY
    
    public bool isShaking
    {
        get { return _isShaking; }
    }
    public Vector3 currentPos
    {
        get { return _currentPos; }
    }
    public Vector3 accumalatedPos
    {
        get { return _accumDisp; }
    }

    public NsShakeManager()
    {
        Reset();
    }

    /// <summary>
    /// Drops the target without subtracting _accumDisp, so resetting mid-shake leaves the target
    /// offset. _type and the shake settings are kept.
    /// </summary>
    public void Reset()
    {
        _isShaking = false;
        _currentPos = Vector3.zero;
        _currentLength = 0;
        _accumDisp = Vector3.zero;
        _target = null;
    }
    public void Initialize(float length, float velocity, float maxTime, Vector3 dir, Transform target = null)
    {
        Reset();
        _isShaking = true;
        _shakeLength = length;
        _shakeVelocity = velocity;
        _shakeMaxTime = maxTime;
        _currDir = dir;
        // Starting at half the length makes the first swing half as long as the rest, so the
        // motion centres on the start. With length 1, velocity 10 and steps of 0.02s, n is 0.2,
        // and the direction flips after the third step (0.5→1.1).
        _currentLength = _shakeLength / 2;
        _target = target;
        _type = ShakeType.Direction;
    }
    public void InitiailzeXYRandom(int power, float time, Transform target = null)
    {
        Reset();
        _isShaking = true;
        _shakeMaxTime = time;
        _shakePower = power;
        _target = target;
        _type = ShakeType.RandomXY;
    }

    public void Update(float elapsedTime)
    {
        if (!_isShaking) return;

        switch (_type)
        {
            case ShakeType.Direction:
                float n = (_shakeLength * elapsedTime * _shakeVelocity);
                Vector3 dispForFrame = _currDir * n;
                _currentPos = dispForFrame;
                _accumDisp += dispForFrame;
                // The counter resets to 0 rather than keeping the overshoot, and it only matches
                // the distance moved when _currDir has length 1.
                _currentLength += n;
                if (_currentLength >= _shakeLength)
                {
                    _currentLength = 0;
                    _currDir *= -1f;
                }
                break;

            case ShakeType.RandomXY:
                // The int overload excludes the max, so dir is 0 to 7, one value for each case
                // below.
                int dir = UnityEngine.Random.Range(0, 8);
                // Both arguments are ints, so disp is a whole number from 0 to power·10−1, and
                // dividing by 100 makes power 5 give 0 to 0.49. This mode ignores elapsedTime.
                float disp =  UnityEngine.Random.Range(0, _shakePower * 10);
                disp = disp / 100f;
                Vector3 temp = Vector3.zero;
                switch (dir)
                {
                    case 0:
                        //left down
                        temp.x -= disp;
                        temp.y -= disp;
                        break;
                    case 1:
                        //left
                        temp.x -= disp;
                        break;
                    case 2:
                        //left up
                        temp.x -= disp;
                        temp.y += disp;
                        break;
                    case 3:
                        //down
                        temp.y -= disp;
                        break;
                    case 4:
                        //up
                        temp.y += disp;
                        break;
                    case 5:
                        //right up
                        temp.x += disp;
                        temp.y += disp;
                        break;
                    case 6:
                        //right
                        temp.x += disp;
                        break;
                    case 7:
                        //right down
                        temp.x += disp;
                        temp.y -= disp;
                        break;
                }
                _currentPos = temp;
                _accumDisp += temp;
                break;

            default:
                break;
        }

        if (null != _target)
        {
            // The target moves by this frame's offset and does not jump to an absolute position,
            // so other motion on it is kept.
            _target.localPosition += _currentPos;
        }
        _shakeMaxTime -= elapsedTime;
        // The final step's offset is already in _accumDisp, so subtracting it returns the target
        // exactly to where it began.
        if (0 >= _shakeMaxTime)
        {
            _isShaking = false;
            if (null != _target)
            {
                _target.localPosition -= _accumDisp;
            }
        }
    }
}
