/*
 * Manages timed input windows for attacks and grades a player's press against them. Add takes a
 * pooled NsTimingInfo and gives it an FFTimeRangePicker whose levels map to the loaded timing
 * result scripts. Update ages each enabled timing and marks it TooLate when time runs out, and
 * PickTime or PickAuto judges the current timing once and stores the matched script in
 * m_lastResultInfo. That stored result blocks further judging until Remove, RemoveAll,
 * CheckTooEarly, ClearTooEarlyJudgeInTutorial or a fresh Enable clears it; Initialize must run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsTimeRangerPickerManager
{
    /// <summary>
    /// One attack's timing window: m_playTime is the window end, m_currentTime is the self-timer
    /// clock, and m_result and m_resultInfo hold the judgement once it is made.
    /// </summary>
    public class NsTimingInfo
    {
        public int m_id;
        public int m_npcId;
        public uint m_attackId;
        public bool m_isEnabled;
        public bool m_isProjectile;
        public bool m_isSelfTimer;
        public float m_playTime;
        public float m_currentTime;
        public float m_resultAccuracy;
        public ActionAfterTiming m_action;
        public FFTimeRangePicker m_timePicker;
        public TimingResult m_result;
        public NsTimingResultScript m_resultInfo;
    }

    private bool m_isEnabled = false;

    private NsRecycleCachingObject<NsTimingInfo> m_cachedTimings;
    private List<NsTimingInfo> m_enabledTimings;

    private NsTimingResultScript[] m_resultScripts = null;
    private NsTimingResultScript m_lastResultInfo = null;
    private NsTimingResultScript m_defaultResult = null;

    /// <summary>
    /// Set only when PickTime finds no enabled timing while the manager is enabled; CheckTooEarly
    /// reads it and clears it.
    /// </summary>
    private bool m_isJudgedTooEarly = false;
    public bool isEnabled { get { return m_isEnabled; } }
    public List<NsTimingInfo> enabledTimings { get { return m_enabledTimings; } }
    public NsTimingResultScript lastResultInfo { get { return m_lastResultInfo; } }
    public bool isJudgedTooEarly { get { return m_isJudgedTooEarly; } }

    public void Initialize()
    {
        m_cachedTimings = new NsRecycleCachingObject<NsTimingInfo>(10);
        m_enabledTimings = new List<NsTimingInfo>();

        m_resultScripts = NsSingletonManaged<NsScriptManager>.instance.timingResultScript.ToArray();
        m_defaultResult = new NsTimingResultScript();
        // Used as the result for every failed, too-early or late judgement, with isSuccess false.
        m_defaultResult.name = "Failed";
        m_defaultResult.isSuccess = false;
        RemoveAll();
    }

    public void Enable()
    {
        // Calling again while already enabled keeps the last result and the too-early flag.
        if (!m_isEnabled)
        {
            m_isEnabled = true;
            m_lastResultInfo = null;
            m_isJudgedTooEarly = false;
        }
    }

    public NsTimingInfo Add(
        int npcId,
        uint attackId,
        float fromTime,
        float toTime,
        ActionAfterTiming action,
        bool isProjectile,
        bool isSelfTimer)
    {
        NsTimingInfo timing = null;
        // Add returns null when the pool hands out no instance, so callers must check the return
        // value.
        int id = m_cachedTimings.Get(out timing);
        if (null == timing)
        {
            return null;
        }
        timing.m_id = id;
        timing.m_npcId = npcId;
        timing.m_attackId = attackId;
        timing.m_isEnabled = true;
        timing.m_isProjectile = isProjectile;
        timing.m_isSelfTimer = isSelfTimer;
        timing.m_playTime = toTime;
        timing.m_currentTime = 0.0f;
        timing.m_action = action;
        timing.m_result = TimingResult.None;
        timing.m_resultInfo = null;

        // One level per result script; m_resultScripts[0] is read next, so at least one script
        // must be loaded.
        timing.m_timePicker = new FFTimeRangePicker(m_resultScripts.Length);
        NsTimingResultScript script = m_resultScripts[0];
        // Level 0 covers the last frameTime of the window and level 1 the whole window, and level
        // 0 is checked first. With fromTime 0.5, toTime 1.2 and frameTime 0.1, a time of 1.15
        // picks index 0 and a time of 0.8 picks index 1. Levels past 1 stay at 0..0.
        timing.m_timePicker.AddLevelInfo(0, toTime - script.frameTime, toTime);
        timing.m_timePicker.AddLevelInfo(1, fromTime, toTime);

        m_enabledTimings.Add(timing);
        return timing;
    }

    public void RemoveAll()
    {
        m_isEnabled = false;
        for (int i = 0; i < m_enabledTimings.Count; ++i)
        {
            NsTimingInfo timing = m_enabledTimings[i];
            timing.m_isEnabled = false;
            timing.m_timePicker.Reset();
            // Each timing goes back to the pool by its id; its picker is reset but stays on the
            // object until Add replaces it.
            m_cachedTimings.Retrieve(timing.m_id);
        }
        m_enabledTimings.Clear();
        m_lastResultInfo = null;
        m_isJudgedTooEarly = false;
    }

    public void Remove(uint attackId)
    {
        // Only the first timing with this attack id is removed.
        NsTimingInfo timing = m_enabledTimings.Find(
            (NsTimingInfo temp) =>
            {
                return temp.m_attackId == attackId;
            });
        if (null == timing)
        {
            return;
        }
        timing.m_isEnabled = false;
        m_enabledTimings.Remove(timing);
        m_cachedTimings.Retrieve(timing.m_id);
        m_lastResultInfo = null;
        m_isJudgedTooEarly = false;
    }

    public bool CheckTooEarly()
    {
        // Reading the flag consumes it and clears the stored result, so the next press is judged
        // again.
        bool isEary = m_isJudgedTooEarly;
        if (isEary)
        {
            m_lastResultInfo = null;
            m_isJudgedTooEarly = false;
        }
        return isEary;
    }

    public NsTimingInfo GetCurrent()
    {
        for (int i = 0; i < m_enabledTimings.Count; ++i)
        {
            NsTimingInfo current = m_enabledTimings[i];
            if (current.m_isEnabled)
            {
                return current;
            }
        }
        return null;
    }

    public NsTimingInfo GetTimingByAttackId(uint attackId)
    {
        for (int i = 0; i < m_enabledTimings.Count; ++i)
        {
            NsTimingInfo current = m_enabledTimings[i];
            if (current.m_attackId == attackId)
            {
                return current;
            }
        }
        return null;
    }

    public bool IsTimingEnabledByAttackId(uint attackId)
    {
        for (int i = 0; i < m_enabledTimings.Count; ++i)
        {
            NsTimingInfo current = m_enabledTimings[i];
            if (current.m_attackId == attackId)
            {
                return current.m_isEnabled;
            }
        }
        return false;
    }

    public void ClearTooEarlyJudgeInTutorial()
    {
        m_lastResultInfo = null;
        m_isJudgedTooEarly = false;
    }

    public TimingResult PickTime(float currentAnimationTime, NsTimingInfo check = null)
    {
        if (null == check)
        {
            check = GetCurrent();
        }

        if (null == check && m_isEnabled)
        {
            // not found.
            m_lastResultInfo = m_defaultResult;
            m_isJudgedTooEarly = true;
            return TimingResult.TooEarly;
        }

        if (null == check)
        {
            return TimingResult.None;
        }

        // A stored result means a judgement was already made, so the timing's stored result is
        // returned without picking again.
        if (null != m_lastResultInfo)
        {
            // A timing always exists at this point.
            return check.m_result;
        }

        int index = 0;
        float currTime = GetCurrentTime(check, currentAnimationTime);
        check.m_result = check.m_timePicker.PickCurrentTime(currTime, out index);
        // Judged once: the timing is disabled, so Update no longer ages it or marks it TooLate.
        check.m_isEnabled = false;

        // Accuracy is elapsed time divided by the window end less one average frame, capped at 1.
        // For example, currTime 0.9 with playTime 1.2 and frame 0.2 gives 0.9 / 1.0 = 0.9, and
        // currTime 1.1 gives 1.1, which is capped to 1.0.
        check.m_resultAccuracy = currTime / (check.m_playTime - NsSingletonBehaviour<NsMainScript>.instance.averageFrameTime);
        check.m_resultAccuracy = check.m_resultAccuracy > 1.0f ? 1.0f : check.m_resultAccuracy;

        if (TimingResult.Success == check.m_result)
        {
            // index is the level that accepted the time, which is also the index of the result
            // script.
            check.m_resultInfo = m_resultScripts[index];
            m_lastResultInfo = m_resultScripts[index];
        }
        else
        {
            m_lastResultInfo = m_defaultResult;
        }
        return check.m_result;
    }

    public bool PickAuto(int whataWant, float currentAnimationTime, NsTimingInfo check = null)
    {
        if (whataWant >= m_resultScripts.Length || whataWant < 0)
        {
            return false;
        }

        if (null == check)
        {
            check = GetCurrent();
        }
        if (null == check)
        {
            return false;
        }

        // Succeeds only if the time falls inside the chosen level's window; otherwise nothing
        // changes and the timing stays open.
        if (TimingResult.Success == check.m_timePicker.IsLevelTimeForDebug
            (whataWant, GetCurrentTime(check,currentAnimationTime)))
        {
            check.m_result = TimingResult.Success;
            check.m_isEnabled = false;
            check.m_resultAccuracy = GetCurrentTime(check, currentAnimationTime) / (check.m_playTime - NsSingletonBehaviour<NsMainScript>.instance.averageFrameTime);
            check.m_resultAccuracy = check.m_resultAccuracy > 1.0f ? 1.0f : check.m_resultAccuracy;
            m_lastResultInfo = m_resultScripts[whataWant];
            return true;
        }
        return false;
    }

    private float GetCurrentTime(NsTimingInfo info, float animationTime)
    {
        // Self-timed attacks use the clock advanced in Update; others use the animation time
        // passed in.
        return info.m_isSelfTimer ? info.m_currentTime : animationTime;
    }

    public void Update(float currentAnimationTime, float deltaTime)
    {
        if (!m_isEnabled)
        {
            return;
        }
        for (int i = 0; i < m_enabledTimings.Count; ++i)
        {
            NsTimingInfo timing = m_enabledTimings[i];
            if (!timing.m_isEnabled)
            {
                continue;
            }

            // The self clock advances for every enabled timing, whichever time source it is judged
            // by.
            timing.m_currentTime += deltaTime;
            if (GetCurrentTime(timing, currentAnimationTime) >= timing.m_playTime)
            {
                timing.m_isEnabled = false;
                timing.m_result = TimingResult.TooLate;
                // Only the first expiry sets a result, so a later expiry does not overwrite a
                // judgement already stored.
                if (null == m_lastResultInfo)
                {
                    m_lastResultInfo = m_defaultResult;
                }
            }
        }
    }
}
