/*
 * Judges a moment against a set of numbered time windows, called levels, each a begin and end
 * pair. The constructor builds every level reset to 0..0, and AddLevelInfo fills one of them.
 * PickCurrentTime walks the levels in index order and stops at the first that accepts the time, so
 * the lowest index wins where windows overlap. FFLevelInfo.Check also accepts a time just before
 * its window when one average frame would carry it past the window's end.
 */
using UnityEngine;

public class FFTimeRangePicker
{
    public const int FAILED_PICK_RESULT = int.MaxValue;
    public FFLevelInfo[] m_levelInfo;

    public FFTimeRangePicker(int numLevel)
    {
        m_levelInfo = new FFLevelInfo[numLevel];
        for (int i = 0; i < m_levelInfo.Length; ++i)
        {
            m_levelInfo[i] = new FFLevelInfo();
        }
        Reset();
    }

    public void AddLevelInfo(int index, float beginTime, float endTime)
    {
        if (index >= m_levelInfo.Length || index < 0)
        {
            return;
        }
        // Indices outside 0..numLevel-1 are dropped without notice, so a caller that sets more
        // levels than were built loses the extra ones.
        m_levelInfo[index].Set(beginTime, endTime);
    }

    public TimingResult IsLevelTimeForDebug(int wannaLevelIndex, float currentTime)
    {
        if (wannaLevelIndex >= m_levelInfo.Length || wannaLevelIndex < 0)
        {
            return TimingResult.None;
        }
        return m_levelInfo[wannaLevelIndex].Check(currentTime);
    }

    // index must be set according to current time is correct level.
    public TimingResult PickCurrentTime(float currentTime, out int index)
    {
        NsLog.Log("pick time {0}", currentTime.ToString("F3"));
        TimingResult result = TimingResult.None;
        index = 0;
        // If no level succeeds, the result left is that of the last level checked and index stays
        // 0; with zero levels the result is None.
        for (int i=0; i<m_levelInfo.Length; ++i)
        {
            FFLevelInfo levelInfo = m_levelInfo[i];
            result = levelInfo.Check(currentTime);
            if (TimingResult.Success == result)
            {
                index = i;
                break;
            }
        }
        return result;
    }

    public void Reset()
    {
        for (int i = 0; i < m_levelInfo.Length; ++i)
        {
            m_levelInfo[i].Reset();
        }
    }

    public class FFLevelInfo
    {
        public float m_beginTime;
        public float m_endTime;

        public FFLevelInfo()
        {
            Reset();
        }

        public void Set(float beginTime, float endTime)
        {
            m_beginTime = beginTime;
            m_endTime = endTime;
        }

        public void Reset()
        {
            m_beginTime = 0.0f;
            m_endTime = 0.0f;
        }
        
        public TimingResult Check(float time)
        {
            if (time < m_beginTime)
            {
                // A time before the window still counts as Success when adding averageFrameTime
                // passes m_endTime: with begin 1.00, end 1.02 and frame 0.033, time 0.99 gives
                // 1.023 > 1.02 and so Success, while time 0.90 gives TooEarly.
                return ((time + NsSingletonBehaviour<NsMainScript>.instance.averageFrameTime) > m_endTime) ?
                    TimingResult.Success : TimingResult.TooEarly;
            }
            else
            {
                return ((time >= m_beginTime) && (time <= m_endTime)) ?
                    TimingResult.Success : TimingResult.TooLate;
            }
        }
    }
}
