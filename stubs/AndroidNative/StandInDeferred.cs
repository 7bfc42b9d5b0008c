// Helper of the phone plug-in stand-ins (no real counterpart): delivers their callbacks on a later frame, as the
// native side does, and makes ids at run time.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class StandInDeferred : MonoBehaviour
{
    static StandInDeferred _runner;
    readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

    public static void Next(Action action)
    {
        if (_runner == null)
        {
            GameObject go = new GameObject("StandInDeferred");
            DontDestroyOnLoad(go);
            _runner = go.AddComponent<StandInDeferred>();
        }
        _runner._queue.Add(new KeyValuePair<int, Action>(EngineHost.Frame, action));
    }

    public static string Digits(int count)
    {
        string s = string.Empty;
        while (s.Length < count)
        {
            s += BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0).ToString();
        }
        return s.Substring(0, count);
    }

    void Update()
    {
        int frame = EngineHost.Frame;
        List<KeyValuePair<int, Action>> due = _queue.FindAll(e => e.Key < frame);
        _queue.RemoveAll(e => e.Key < frame);
        foreach (KeyValuePair<int, Action> e in due)
        {
            e.Value();
        }
    }
}
