/*
 * Plain data for one achievement entry, filled by NsGpgAchievementScriptParser.
 */
using UnityEngine;

public class NsGpgAchievementScript
{
    public GpgAchievementType type;

    public int numGoal;

    public string id;
}
