/*
 * On each enable, clears a TrailRenderer by setting its time to zero until the end of the frame
 * and then restoring the time it had at Awake.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TrailRenderer))]
public class NsTrailHelper : MonoBehaviour 
{
    private TrailRenderer _trail;
    private float _time;
    /// <summary>
    /// Passing false to SetReset keeps the old trail visible the next time the object is enabled.
    /// </summary>
    private bool _reset = true;

    void Awake()
    {
        _trail = GetComponent<TrailRenderer>();
        if (null != _trail)
        {
            _time = _trail.time;
        }
    }

    void OnEnable()
    {
        if (null != _trail && _reset)
        {
            StartCoroutine(ResetTrails());
        }
    }

    IEnumerator ResetTrails()
    {
        _trail.time = 0;
        yield return new WaitForEndOfFrame();
        _trail.time = _time;
    }

    public void SetReset(bool reset)
    {
        _reset = reset;
    }
}
