/*
 * Data holder for one sound's settings. The constructor's defaults are unit volume, pitch and pan
 * level, a 1 to 500 distance range, no loop and no path.
 */
using UnityEngine;

public class NsAudioInfo
{
    public NsAudioType type;
    public string path;
    public bool loop;

    public float volume;
    public float pitch;
    public float panLevel;
    public float minDistance;
    public float maxDistance;

    public NsAudioInfo()
    {
        type = NsAudioType.None;
        path = string.Empty;
        loop = false;
        volume = 1.0f;
        pitch = 1.0f;
        panLevel = 1.0f;
        minDistance = 1.0f;
        maxDistance = 500.0f;
    }
}
