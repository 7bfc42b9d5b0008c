/*
 * Easing helpers that return a fraction of end, going from zero at elapsedTime 0 to end at
 * duration, so callers pass the change in position and add the start themselves. Each function
 * first turns elapsedTime into progress t, either t = elapsed/duration or t = elapsed/(duration/2)
 * for in-out curves, and clamps it once elapsed passes duration. GetVector3 picks the curve from
 * an InterpolationType. EaseInOutCubic is a float version that adds start itself, and CatmullRom
 * blends four points along a spline.
 */
using UnityEngine;
using DG.Tweening;

public class NsInterpolationUtil
{
    /// <summary>
    /// A duration of zero or less returns zero before any division. A type with no case also falls
    /// through to zero.
    /// </summary>
    public static Vector3 GetVector3(InterpolationType interpolationType, Vector3 end, float elapsedTime, float duration)
    {
        if (0 >= duration)
            return Vector3.zero;

        switch (interpolationType)
        {
            case InterpolationType.Linear:
                return LinearVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInQuad:
                return EaseInQuadVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutQuad:
                return EaseOutQuadVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutQuad:
                return EaseInOutQuadVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInCubic:
                return EaseInCubicVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutCubic:
                return EaseOutCubicVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutCubic:
                return EaseInOutCubicVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInQuart:
                return EaseInQuartVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutQuart:
                return EaseOutQuartVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutQuart:
                return EaseInOutQuartVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInQuint:
                return EaseInQuintVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutQuint:
                return EaseOutQuintVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutQuint:
                return EaseInOutQuintVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInSine:
                return EaseInSineVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutSine:
                return EaseOutSineVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutSine:
                return EaseInOutSineVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInExpo:
                return EaseInExpoVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutExpo:
                return EaseOutExpoVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutExpo:
                return EaseInOutExpoVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInCirc:
                return EaseInCircVector3(end, elapsedTime, duration);

            case InterpolationType.EaseOutCirc:
                return EaseOutCircVector3(end, elapsedTime, duration);

            case InterpolationType.EaseInOutCirc:
                return EaseInOutCircVector3(end, elapsedTime, duration);
        }
        return Vector3.zero;
    }

    public static float EaseInOutCubic(float start, float end, float elapsedTime, float duration)
    {
        // With duration 2 and elapsed 0.5, t = 0.5 and the result is end/16 + start. With elapsed
        // 1, t = 1 and the second branch gives end/2 + start. Past duration, t = 2 becomes 0 and
        // the result is end + start.
        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
            return end / 2 * elapsedTime * elapsedTime * elapsedTime + start;
        elapsedTime -= 2;
        return end / 2 * (elapsedTime * elapsedTime * elapsedTime + 2) + start;
    }

    public static Vector3 CatmullRom(Vector3 prev, Vector3 start, Vector3 end, Vector3 next, float elapsedTime, float duration)
    {
        // t is not clamped or checked, and the result is start at t = 0 and end at t = 1, because
        // the other weights sum to zero there.
        float t = elapsedTime / duration;
        float tt = t * t;
        float ttt = tt * t;

        Vector3 l = prev * (-0.5f * ttt + tt - 0.5f * t) +
              start * (1.5f * ttt - 2.5f * tt + 1.0f) +
              end * (-1.5f * ttt + 2.0f * tt + 0.5f * t) +
              next * (0.5f * ttt - 0.5f * tt);
        return l;
    }

    #region Vector3
    // Linear
    public static Vector3 LinearVector3(Vector3 end, float elapsedTime, float duration)
    {
        // With end (10,0,0), elapsed 0.5 and duration 2, the result is (2.5,0,0).
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }
        return end * (elapsedTime / duration);
    }
    // Quad
    public static Vector3 EaseInQuadVector3(Vector3 end, float elapsedTime, float duration)
    {
        // At t = 0.5 the result is 0.25·end.
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        return end * elapsedTime * elapsedTime;
    }
    public static Vector3 EaseOutQuadVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        // This equals t(2−t), so t = 0.5 gives 0.75·end.
        return -1 * end * elapsedTime * (elapsedTime - 2);
    }
    public static Vector3 EaseInOutQuadVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
        {
            return end / 2 * elapsedTime * elapsedTime;
        }
        // In the second half t runs 0..1 again, and -(t(t−2)−1)/2 goes from 0.5 to 1. For t = 1.5
        // it becomes 0.5, giving 0.875·end.
        elapsedTime--;
        return -end / 2 * (elapsedTime * (elapsedTime - 2) - 1);
    }
    // Cubic
    public static Vector3 EaseInCubicVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        return end * elapsedTime * elapsedTime * elapsedTime;
    }
    public static Vector3 EaseOutCubicVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        // Shifting t to t−1 makes the curve (t−1)³+1, so t = 0.5 gives 0.875·end.
        elapsedTime--;
        return end * (elapsedTime * elapsedTime * elapsedTime + 1);
    }
    public static Vector3 EaseInOutCubicVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
        {
            return end / 2 * elapsedTime * elapsedTime * elapsedTime;
        }
        // Subtracting 2 puts t in −1..0, so t³+2 runs from 1 to 2 and the result from end/2 to
        // end.
        elapsedTime -= 2;
        return end / 2 * (elapsedTime * elapsedTime * elapsedTime + 2);
    }
    // Quart
    public static Vector3 EaseInQuartVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        return end * elapsedTime * elapsedTime * elapsedTime * elapsedTime;
    }
    public static Vector3 EaseOutQuartVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        // Gives 1−(t−1)⁴, so t = 0.5 gives 0.9375·end.
        elapsedTime--;
        return -1 * end * (elapsedTime * elapsedTime * elapsedTime * elapsedTime - 1);
    }
    public static Vector3 EaseInOutQuartVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
        {
            return end / 2 * elapsedTime * elapsedTime * elapsedTime * elapsedTime;
        }
        elapsedTime -= 2;
        // With t in −1..0, −(t⁴−2)/2 goes from 0.5 at t = −1 to 1 at t = 0.
        return -end / 2 * (elapsedTime * elapsedTime * elapsedTime * elapsedTime - 2);
    }
    // Quint
    public static Vector3 EaseInQuintVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        return end * elapsedTime * elapsedTime * elapsedTime * elapsedTime * elapsedTime;
    }
    public static Vector3 EaseOutQuintVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        // Same shift as the cubic and quart ease-outs, so t = 0.5 gives 1 − 0.03125 = 0.96875 of
        // end.
        elapsedTime--;
        return end * (elapsedTime * elapsedTime * elapsedTime * elapsedTime * elapsedTime + 1);
    }
    public static Vector3 EaseInOutQuintVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
        {
            return end / 2 * elapsedTime * elapsedTime * elapsedTime * elapsedTime * elapsedTime;
        }
        elapsedTime -= 2;
        // For the fifth power, t³-style signs carry through, so t in −1..0 gives t⁵+2 from 1 to 2.
        return end / 2 * (elapsedTime * elapsedTime * elapsedTime * elapsedTime * elapsedTime + 2);
    }
    // Sine
    public static Vector3 EaseInSineVector3(Vector3 end, float elapsedTime, float duration)
    {
        // The sine curves clamp elapsedTime itself and divide by duration inside the trig call.
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }
        // This is end·(1−cos(tπ/2)), so 0 at t = 0 and end, up to float rounding, at t = 1.
        return -1 * end * Mathf.Cos(elapsedTime / duration * (Mathf.PI / 2)) + end;
    }
    public static Vector3 EaseOutSineVector3(Vector3 end, float elapsedTime, float duration)
    {
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }
        return end * Mathf.Sin(elapsedTime / duration * (Mathf.PI / 2));
    }
    public static Vector3 EaseInOutSineVector3(Vector3 end, float elapsedTime, float duration)
    {
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }

        // This is end·(1−cos(πt))/2, so t = 0.5 gives exactly half of end.
        return -1 * end / 2 * (Mathf.Cos(Mathf.PI * elapsedTime / duration) - 1);
    }
    // Expo
    public static Vector3 EaseInExpoVector3(Vector3 end, float elapsedTime, float duration)
    {
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }
        // The ends are not exact: t = 0 still gives 2⁻¹⁰ ≈ 0.00098 of end.
        return end * Mathf.Pow(2f, 10 * (elapsedTime / duration - 1));
    }
    public static Vector3 EaseOutExpoVector3(Vector3 end, float elapsedTime, float duration)
    {
        if (elapsedTime > duration)
        {
            elapsedTime = duration;
        }
        // The expression reads as (−10·elapsed)/duration, and t = 1 gives 1 − 2⁻¹⁰ ≈ 0.999 of end,
        // not exactly end.
        return end * (-Mathf.Pow(2f, -10 * elapsedTime / duration) + 1);
    }
    public static Vector3 EaseInOutExpoVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
        {
            // The first half runs from about 0.0005·end at t = 0 up to end/2 at t = 1.
            return end / 2 * Mathf.Pow(2f, 10 * (elapsedTime - 1));
        }
        elapsedTime--;
        // At t = 2, after the decrement, this gives (2 − 2⁻¹⁰)/2 ≈ 0.9995 of end.
        return end / 2 * (-Mathf.Pow(2f, -10 * elapsedTime) + 2);
    }
    // Circ
    public static Vector3 EaseInCircVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        // This is 1 − √(1−t²), which stays near zero early and reaches end at t = 1.
        return -1 * end * (Mathf.Sqrt(1 - elapsedTime * elapsedTime) - 1);
    }
    public static Vector3 EaseOutCircVector3(Vector3 end, float elapsedTime, float duration)
    {
        elapsedTime = elapsedTime > duration ? 1f : (elapsedTime / duration);
        elapsedTime--;
        // Gives √(1−(t−1)²), so t = 0.5 gives about 0.866·end.
        return end * Mathf.Sqrt(1 - elapsedTime * elapsedTime);
    }
    public static Vector3 EaseInOutCircVector3(Vector3 end, float elapsedTime, float duration)
    {

        elapsedTime = elapsedTime > duration ? 2f : (elapsedTime / (duration / 2));
        if (elapsedTime < 1)
        {
            return -1 * end / 2 * (Mathf.Sqrt(1 - elapsedTime * elapsedTime) - 1);
        }
        elapsedTime -= 2;
        // With t in −1..0, the result goes from end/2 at t = −1 to end at t = 0, joining the first
        // half at t = 1.
        return end / 2 * (Mathf.Sqrt(1 - elapsedTime * elapsedTime) + 1);
    }
    #endregion
    
}
