/*
 * Keeps one continuous quest active at a time. Initialize sorts quests into three difficulty
 * buckets, and SelectQuest draws a random quest from the bucket for the current difficulty, but
 * only when no quest is active. Check and CheckCurrent compare progress with the quest's goal.
 * Completed clears the quest and moves the difficulty forward, wrapping 0, 1, 2, 0, or resets it
 * to 0 on a skip, so the next SelectQuest draws from that bucket. SetQuest restores a saved quest
 * together with its progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsContinuousQuestManager : NsSingletonManaged<NsContinuousQuestManager>
{
    NsContinuousQuestScript _currentQuestInfo = null;
    int _currentQuestIndex = 0;
    int _numProgress = 0;
    /// <summary>
    /// Bucket index 0..2 holds the quests whose difficulty is 1..3.
    /// </summary>
    List<NsContinuousQuestScript>[] _eachLevelList = new List<NsContinuousQuestScript>[3];
    /// <summary>
    /// Index into _eachLevelList, kept in 0..2 by SetQuest and Completed.
    /// </summary>
    int _currentDifficulty = 0;
    bool _isCurrentCompleted = false;

    public NsContinuousQuestScript currentQuestInfo 
    { 
        get { return _currentQuestInfo; } 
    }

    public int numProgress 
    { 
        get { return _numProgress; }
    }

    public bool isCurrentCompleted
    {
        get { return _isCurrentCompleted; }
    }

    public void Initialize(List<NsContinuousQuestScript> questList)
    {
        if (questList == null)
        {
            return;
        }

        for(int i = 0; i < 3; ++i)
        {
            // FindAll runs at once, so each bucket takes the quests whose difficulty equals i + 1
            // at that moment. Quests with any other difficulty end up in no bucket.
            _eachLevelList[i] = questList.FindAll((NsContinuousQuestScript info) =>
                {
                    return info.difficulty == (i + 1);
                }
                );   
        }
    }

    public NsContinuousQuestScript SelectQuest()
    {
        // Repeated calls keep returning the same quest until Completed clears it.
        if (_currentQuestInfo != null)
        {
            return _currentQuestInfo;
        }

        // Initialize must have run and the bucket must be non-empty; otherwise the lookup or the
        // indexing below fails.
        List<NsContinuousQuestScript> list = _eachLevelList[_currentDifficulty];

        // The integer Random.Range excludes its upper bound, so the index lies in 0..Count-1.
        _currentQuestIndex = Random.Range(0, list.Count);
        _currentQuestInfo = list[_currentQuestIndex];
        _isCurrentCompleted = false;
        _numProgress = 0;

        return _currentQuestInfo;
    }

    public void SetQuest(NsContinuousQuestScript newQuest, int numProgress)
    {
        if (newQuest == null)
        {
            return;
        }

        _currentQuestInfo = newQuest;
        _numProgress = numProgress;
        // Maps difficulty 1..3 to a bucket index 0..2. _isCurrentCompleted is left as it was.
        _currentDifficulty = newQuest.difficulty - 1;
    }

    public bool CheckCurrent()
    {
        if (_currentQuestInfo == null)
        {
            return false;
        }

        _isCurrentCompleted = _currentQuestInfo.numGoal <= _numProgress;
        return _isCurrentCompleted;
    }

    public bool Check(ContinuousQuestType type, int numGoal)
    {
        if (_currentQuestInfo == null || _currentQuestInfo.type != type)
        {
            return false;
        }
        
        // The passed value replaces the progress rather than adding to it. With a goal of 10,
        // passing 7 returns false and passing 10 returns true.
        _numProgress = numGoal;
        _isCurrentCompleted = _currentQuestInfo.numGoal <= _numProgress;
        return _isCurrentCompleted;
    }

    public void Completed(bool isSkip)
    {
        if (isSkip)
        {
            _currentDifficulty = 0;
        }
        else
        {
            // Advances the difficulty bucket: a value of 2 becomes 3 and then wraps to 0.
            _currentDifficulty++;
            if (_currentDifficulty >= 3)
            {
                _currentDifficulty = 0;
            }
        }
        // Clearing the quest lets the next SelectQuest draw a new one.
        _currentQuestInfo = null;
    }

    public string MakeContentString()
    {
        if (_currentQuestInfo == null)
        {
            return string.Empty;
        }

        // The localized template is looked up by the quest type's name.
        string content = Localization.Get(_currentQuestInfo.type.ToString());
        switch (_currentQuestInfo.type)
        {
            case ContinuousQuestType.QuestAllKillInFever:
                break;
            case ContinuousQuestType.QuestClearCurrentStage:
                {
                    int bestClearedStage = NsSingletonManaged<NsMyInfo>.instance.GetGameStatus(GameStatusType.BestClearedStage);
                    // If the best cleared stage is 4, the text shows 5.
                    content = string.Format(content, bestClearedStage + 1);
                }
                break;
            default:
                // Format arguments are {0} goal, {1} progress and {2} goal.
                content = string.Format(content, _currentQuestInfo.numGoal, 
                _numProgress, _currentQuestInfo.numGoal);
                break;
        }

        return content;
    }
}
