/*
 * Holds per-axis input options edited in the Inspector and looks them up by axis name. Each getter
 * finds the first entry with that name; an unknown name yields the struct's default values.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NsExtendInputSetting : MonoBehaviour
{
    [System.Serializable]
    public struct NsExtendData
    {
        public string axisName;
        public bool isOnlyKeyUP;
        public bool checkPressing;
        [Tooltip("같은 키가 연속해서 들어 오는 경우의 딜레이 타임")]
        public float delayTime;
    }

    [SerializeField] private NsExtendData[] _extendDataList;

    public bool IsOnlyKeyUp(string axisName)
    {
        var data = Array.Find<NsExtendData>(_extendDataList, (matchData) => { return matchData.axisName == axisName; });
        return data.isOnlyKeyUP;
    }

    public bool IsCheckPressing(string axisName)
    {
        var data = Array.Find<NsExtendData>(_extendDataList, (matchData) => { return matchData.axisName == axisName; });
        return data.checkPressing;
    }

    public float GetRepeatDelayTime(string axisName)
    {
        var data = Array.Find<NsExtendData>(_extendDataList, (matchData) => { return matchData.axisName == axisName; });
        // A zero or negative delay, including the default from an unmatched name, becomes 0.1
        // seconds.
        return data.delayTime <= 0f ? 0.1f : data.delayTime;
    }
}
