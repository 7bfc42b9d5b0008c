/*
 * Plain data for one continuous quest goal and reward, filled by NsContinuousQuestScriptParser.
 */
using UnityEngine;

public class NsContinuousQuestScript {
    public ContinuousQuestType type;

    public int numGoal;

    public QuestRewardType rewardType;

    public int amountReward;

    public int difficulty;

	public int index;
}
