/*
 * Turns an animation's tag list into timing-check times on a clock where each span between
 * speedcontroll_start and speedcontroll_end lasts its tag-time length divided by scale.
 * CalculateFirstAttackTime stops at the first attack, attack_defendonly or shot tag. Calculate
 * records every check tag that TagType selects and returns, for each one, the time since the first
 * check and the first check's time. Both read the tags in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsTimingTimeCalculator
{
    public enum TagType
    {
        Attack = 0,
        Shot,
        AttackNShot,
    }

    /// <summary>
    /// Example: speed start at 0.0 with scale 2, speed end at 0.4, attack at 1.0. The slowed span
    /// adds 0.4 × 0.5 = 0.2 and the normal span adds 1.0 − 0.4 = 0.6, returning 0.8.
    /// </summary>
    public static float CalculateFirstAttackTime(List<NsTagEventInfo> taglist, TagType tagType)
    {
        float startTime = 0.0f;
        float endTime = 0.0f;
        float scale = 1.0f;
        float chkTime = 0.0f;

        for (int i = 0; i < taglist.Count; ++i)
        {           
            switch (taglist[i].tagParameter)
            {
                case AnimationTag.attack_start:
                    break;
                case AnimationTag.attack_end:
                    break;
                case AnimationTag.speedcontroll_start:
                    // Adds the unscaled gap between the previous speed segment's end and this
                    // start.
                    if (!NsMath.Approximately(endTime, 0.0f))
                    {
                        chkTime += taglist[i].time - endTime;
                    }                 
                    startTime = taglist[i].time;
                    scale = taglist[i].floatParameter;
                    break;
                case AnimationTag.speedcontroll_end:
                    endTime = taglist[i].time;
                    chkTime += (taglist[i].time - startTime) * (1.0f / scale);
                    startTime = 0.0f; 
                    break;

                case AnimationTag.attack_defendonly:
                case AnimationTag.attack:
                case AnimationTag.shot:
                    {
                        // A startTime of zero means no speed segment is open, so the gap since the
                        // last end is counted at normal speed.
                        if (NsMath.Approximately(startTime, 0.0f))
                        {
                            chkTime += taglist[i].time - endTime;
                        }
                        else
                        {
                            chkTime += (taglist[i].time - startTime) * (1.0f / scale);
                        }

                        return chkTime;
                    }
            }


        }
        // Reached only when no attack or shot tag is present.
        return chkTime;
    }

    /// <summary>
    /// 타이밍을 계산 합니다.
    /// 계산된 타이밍은 정확히 타이밍 체크 시간에 맞춥니다.
    /// </summary>
    public static List<NsTuple<float, float>> Calculate(List<NsTagEventInfo> taglist, TagType tagType)
    {
        List<NsTuple<float, float>> totalList = new List<NsTuple<float, float>>();

        //기본
        float startTime = 0.0f;
        float endTime = 0.0f;
        float scale = 1.0f;
        float chkTime = 0.0f;

        
        // Number of check tags found so far; the first check adds no delay.
        int step = 0;//횟수를 구함

        float calTime = 0.0f;
        float caltime2 = 0.0f;
        float caltime3 = 0.0f;

        // Raw tag time of the last recorded check, and caltime2 is its computed time.
        float oldtimetag = 0.0f;

        float firsttime = 0.0f;
        bool isCheckPs = false;


        for (int i = 0; i < taglist.Count; ++i)
        {
            AnimationTag tempTagParam = taglist[i].tagParameter;

            switch (tempTagParam)
            {
                case AnimationTag.speedcontroll_start:
                    startTime = taglist[i].time;
                    scale = taglist[i].floatParameter;
                    // caltime3 is the raw gap from the last check to this speed segment; chkTime
                    // below adds the scaled segment length to the last check's computed time.
                    caltime3 = taglist[i].time - oldtimetag;
                    break;
                case AnimationTag.speedcontroll_end:
                    endTime = taglist[i].time;
                    chkTime = (endTime - startTime) * (1.0f / scale) + caltime2;
                    break;

                default:
                    // tagType picks which tags count as checks: Attack uses attack_start, attack
                    // and attack_defendonly, Shot uses only shot, and AttackNShot uses all four.
                    switch (tagType)
                    {
                        case TagType.Attack:
                            {
                                if (tempTagParam == AnimationTag.attack_start || tempTagParam == AnimationTag.attack || tempTagParam == AnimationTag.attack_defendonly)
                                {
                                    isCheckPs = true;
                                }
                            }
                            break;
                        case TagType.AttackNShot:
                            {
                                if (tempTagParam == AnimationTag.attack_start || tempTagParam == AnimationTag.attack || tempTagParam == AnimationTag.attack_defendonly || tempTagParam == AnimationTag.shot)
                                {
                                    isCheckPs = true;
                                }
                            }
                            break;
                        case TagType.Shot:
                            {
                                if (tempTagParam == AnimationTag.shot)
                                {
                                    isCheckPs = true;
                                }
                            }
                            break;
                    }
                    break;
            }


            if (isCheckPs)
            {
                // Example: speed start 0.2 with scale 2, end 0.6, first check at 1.0 gives
                // caltime3 0.2, chkTime 0.2 and check1 0.4, so chkTimeTag is 0.8.
                float check1 = taglist[i].time - endTime;

                // 타이밍 체크 시간
                float chkTimeTag = caltime3 + check1 + chkTime;

                // 딜레이 시간
                float dlyTime = 0.0f;

                // Without a speed segment since the last check the value equals the raw tag time,
                // and the delay is the raw gap from the previous checked tag.
                if (chkTimeTag == taglist[i].time)
                {
                    dlyTime = chkTimeTag - oldtimetag;
                }
                else
                {
                    dlyTime = chkTimeTag - caltime2;
                }

                if (0 < step)
                {
                    calTime += dlyTime;
                }


                if (step == 0)
                {
                    firsttime = chkTimeTag;
                }


                caltime2 = chkTimeTag;
                oldtimetag = taglist[i].time;

                // Each entry is (time since the first check, first check time); with no speed tags
                // and checks at 0.5 and 1.2 the list is (0, 0.5), (0.7, 0.5).
                totalList.Add(new NsTuple<float, float>(calTime, firsttime));

                step++;

                isCheckPs = false;

                // Clears the speed segment state so the next check starts from this one.
                startTime = 0.0f;
                endTime = 0.0f;
                scale = 1.0f;
                chkTime = 0.0f;
                caltime3 = 0.0f;
            }
        }

        return totalList;
    }
}
