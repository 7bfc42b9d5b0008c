// Stand-in for More Effective Coroutines' Timing runner (MovementEffects).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>
    /// Steps every coroutine only in Update, by accumulated Time.deltaTime. It has none of the
    /// fixed, late or slow update segments of More Effective Coroutines, and none of its static
    /// shortcuts such as RunCoroutine or WaitForSeconds. EngineHost's Reseted event clears the
    /// shared instance, so the next Instance call builds a new object.
    /// </summary>
    public class Timing : MonoBehaviour
    {
        class Process
        {
            public IEnumerator<float> routine, waitFor;
            public string tag;
            public float resumeAt;
            public bool dead;
        }

        static Timing _instance;
        static IEnumerator<float> _waitFor;

        readonly List<Process> _processes = new List<Process>();

        float _localTime;

        static Timing()
        {
            EngineHost.Reseted += () => _instance = null;
        }

        public static Timing Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("Movement Effects");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Timing>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            if (_instance == null) _instance = this;
        }

        void Update()
        {
            _localTime += Time.deltaTime;
            int n = _processes.Count;
            for (int i = 0; i < n; i++)
            {
                Process p = _processes[i];
                if (p.dead) continue;
                if (p.waitFor != null)
                {
                    if (Running(p.waitFor)) continue;
                    p.waitFor = null;
                }
                else if (p.resumeAt > _localTime)
                {
                    continue;
                }
                Step(p);
            }
            _processes.RemoveAll(p => p.dead);
        }

        bool Running(IEnumerator<float> routine)
        {
            return _processes.Exists(p => p.routine == routine && !p.dead);
        }

        void Step(Process p)
        {
            bool more;
            try
            {
                more = p.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            p.waitFor = (_waitFor == p.routine) ? null : _waitFor;
            _waitFor = null;
            if (!more)
            {
                p.dead = true;
                return;
            }
            float t = p.routine.Current;
            p.resumeAt = float.IsNaN(t) ? 0f : t;
        }

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, string tag = null)
        {
            if (coroutine == null) return null;
            Process p = new Process { routine = coroutine, tag = tag };
            _processes.Add(p);
            Step(p);
            return coroutine;
        }

        int Kill(Predicate<Process> match)
        {
            int count = 0;
            foreach (Process p in _processes)
            {
                if (!p.dead && match(p))
                {
                    p.dead = true;
                    count++;
                }
            }
            return count;
        }

        public int KillCoroutinesOnInstance(IEnumerator<float> coroutine)
        {
            return Kill(p => p.routine == coroutine);
        }

        public int KillCoroutinesOnInstance(string tag)
        {
            return Kill(p => p.tag == tag);
        }

        public void KillAllCoroutinesOnInstance()
        {
            Kill(p => true);
        }

        public float WaitForSecondsOnInstance(float waitTime)
        {
            return _localTime + waitTime;
        }

        public static float WaitUntilDone(IEnumerator<float> otherCoroutine)
        {
            _waitFor = otherCoroutine;
            return float.NaN;
        }

        public void CallDelayedOnInstance(float delay, Action action)
        {
            RunCoroutineOnInstance(Delayed(_localTime + delay, action));
        }

        static IEnumerator<float> Delayed(float at, Action action)
        {
            yield return at;
            action();
        }
    }
}
