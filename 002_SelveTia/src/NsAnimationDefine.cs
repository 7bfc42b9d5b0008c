/*
 * Shared animation timing constants plus helpers that scale them, map animation names to
 * AnimationIndex, and classify attack tags.
 */
using System;
using UnityEngine;

public struct NsAnimationDefine
{
    public const float FadeTime = 0.2f;
    public const float SamplingTime = 0.0166f;
    private const float DeltaMarginOfError = 0.1f;

    public static float GetNormalizedFadeTime(float length)
    {
        // Expresses FadeTime as a fraction of the clip length; for example, a 2-second clip gives
        // 0.2 / 2 = 0.1.
        return FadeTime / length;
    }

    public static float GetDeltaMarginOfError()
    {
        // The tolerance scales with game speed; for example, a timeScale of 0.5 gives 0.05.
        return DeltaMarginOfError * Time.timeScale;
    }

    public static AnimationIndex GetIndexByName(string name)
    {
        try
        {
            // Enum.Parse matches member names case-sensitively. An unknown name is logged and
            // falls back to Idle instead of throwing.
            return (AnimationIndex)Enum.Parse(typeof(AnimationIndex), name);
        }
        catch (Exception e)
        {
            NsLog.Error(e.Message);
            return AnimationIndex.Idle;
        }
    }

    public static bool IsAttackTag(AnimationTag tag)
    {
        return tag == AnimationTag.attack ||
            tag == AnimationTag.attack_start ||
            tag == AnimationTag.shot ||
            tag == AnimationTag.attack_defendonly;
    }
}
