/*
 * Wraps the MovementEffects.Timing singleton in static calls, so any code can start, kill and wait
 * on IEnumerator<float> coroutines. Awake must run on a scene instance before any static member is
 * used, because each one reads the _timing field that Awake sets.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NsCoroutine : MonoBehaviour
{
    /// <summary>
    /// Shared by every static member, and null until some NsCoroutine instance has run Awake.
    /// </summary>
    private static MovementEffects.Timing _timing;

    private void Awake()
    {
        _timing = MovementEffects.Timing.Instance;
        DontDestroyOnLoad(_timing);
    }

    public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, string tag = null) { return _timing.RunCoroutineOnInstance(coroutine, tag); }
    /// <summary>
    /// A null coroutine or tag returns 0 without touching the timing object.
    /// </summary>
    public static int KillCoroutine(IEnumerator<float> coroutine) { return ((coroutine == null) ? 0 : _timing.KillCoroutinesOnInstance(coroutine)); }
    public static int KillCoroutinesTag(string tag) { return ((tag == null) ? 0 : _timing.KillCoroutinesOnInstance(tag)); }
    public static void KillAllCoroutines() { _timing.KillAllCoroutinesOnInstance(); }
    public static float WaitForSeconds(float time) { return _timing.WaitForSecondsOnInstance(time); }
    public static float WaitForSecondsUnscaled(float time)
    {
        // Starts a helper coroutine that counts real time and waits on it, so the pause ignores
        // Time.timeScale.
        return (MovementEffects.Timing.WaitUntilDone(_timing.RunCoroutineOnInstance(_WaitForSecondsUnscaled(time))));
    }
    public static float WaitUntilDone(IEnumerator<float> coroutine) { return MovementEffects.Timing.WaitUntilDone(coroutine); }
    /// <summary>
    /// Unlike WaitUntilDone, this starts the coroutine first and then waits on the handle it
    /// returns.
    /// </summary>
    public static float WaitUntilDoneEx(IEnumerator<float> coroutine) { return MovementEffects.Timing.WaitUntilDone(RunCoroutine(coroutine)); }

    public static void CallDelayed(float delay, Action action) { _timing.CallDelayedOnInstance(delay, action); }

    static IEnumerator<float> _WaitForSecondsUnscaled(float time)
    {
        float start = Time.unscaledTime;
        // Polls Time.unscaledTime once per frame; a time of zero or less ends at once.
        while (Time.unscaledTime < start + time)
            yield return 0;
    }
}
