/*
 * Abstract contract that character code uses to drive animation without knowing the concrete
 * backend. Subclasses implement playing by AnimationIndex or by name with a fade time, querying
 * and setting playback time, speed and length, reading the current clip and index, and forwarding
 * float, int and bool parameters. The class declares no state of its own and no behaviour, so
 * every rule on these calls comes from the concrete subclass.
 */
using UnityEngine;

public abstract class NsAnimationHelper : MonoBehaviour
{
    public abstract bool SetAnimation(AnimationIndex index, float fadeTime, bool isPlayBackward = false);
    public abstract bool SetAnimation(string name, float fadeTime, bool isPlayBackward = false);
    public abstract float GetLength();
    public abstract float GetNormalizeTime();
    public abstract bool IsLoop();
    public abstract void UpdateDeltaPosition();
    public abstract void SetAnimationSpeed(float speed);
    public abstract float GetAnimationSpeed();
    /// <summary>
    /// Two setters for normalized time: one takes an animation name, and the other takes no name.
    /// </summary>
    public abstract void SetNormalizedTime(string name, float normalizeTime);
    public abstract void SetNormalizedTime(float normalizeTime);
    public abstract void SetTime(float time);
    public abstract float GetTime();
    public abstract AnimationClip GetCurAniClip(AnimationIndex index);
    public abstract float GetAnimationLength(AnimationIndex index);
    public abstract float GetAnimationLength();
    public abstract bool IsEndAnimation();
    public abstract AnimationIndex GetCurrAniIndex();
    public abstract bool IsExist(AnimationIndex index);
    public abstract void RewindCurrent();
    public abstract void SetEnable(bool enable);
    public abstract void SetFloat(string name, float value);
    public abstract void SetInteger(string name, int value);
    public abstract void SetBool(string name, bool value);
    public abstract Vector3 GetDeltaPosition();
    public abstract Vector3 GetCOMPosition();
}
