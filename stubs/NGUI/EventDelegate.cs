// Stand-in for NGUI's EventDelegate (a callback or a MonoBehaviour method named in the layout).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    Callback mCallback;

    static EventDelegate()
    {
        EngineHost.ValueParsers[typeof(List<EventDelegate>)] = Parse;
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    internal static void Register()
    {
    }

    internal static MethodInfo FindMethod(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            MethodInfo mi = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (mi != null)
                return mi;
        }
        return null;
    }

    static object Parse(string text, Func<string, GameObject> find)
    {
        var list = new List<EventDelegate>();
        foreach (string item in text.Split(';'))
        {
            string s = item.Trim();
            if (s.Length == 0)
                continue;
            int hash = s.LastIndexOf('#');
            if (!s.StartsWith("@") || hash < 0)
                throw new FormatException("EventDelegate needs @path#Method: " + s);
            string path = s.Substring(1, hash - 1), method = s.Substring(hash + 1);
            GameObject go = find(path);
            if (go == null)
                throw new FormatException("EventDelegate target not found: " + path);
            MonoBehaviour mb = Array.Find(go.GetComponents<MonoBehaviour>(), b => FindMethod(b.GetType(), method) != null);
            if (mb == null)
                throw new FormatException("No MonoBehaviour on " + path + " has " + method);
            list.Add(new EventDelegate(mb, method));
        }
        return list;
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName))
            return false;
        // Only methods with no parameters are found, so nothing is passed in; NGUI's EventDelegate
        // can also supply parameter values to the target method.
        MethodInfo mi = FindMethod(target.GetType(), methodName);
        if (mi == null)
            return false;
        try
        {
            mi.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    /// <summary>
    /// Only runs the entries; NGUI's Execute also removes one-shot delegates from the list once
    /// they have run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null)
                list[i].Execute();
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }
}
