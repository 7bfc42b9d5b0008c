/*
 * Tracks which Google Play achievements are unlocked and asks GooglePlayManager to unlock those
 * whose goal a reported count reaches. Initialize builds one entry per NsGpgAchievementScript,
 * marks entries unlocked from the platform's achievement states, and subscribes to update results
 * so that a failed unlock clears the flag again. Check compares one count against every script of
 * the given type.
 */
using System.Collections.Generic;

using UnityEngine;

using SA.Common.Pattern;

public class NsGpgAchievementChecker : NsSingletonManaged<NsGpgAchievementChecker> {

	public class NsGpgAchievement {
		
		public NsGpgAchievementScript _script;
		public bool _isAchieved;
	}

	private bool _isInitialized;

	private List<NsGpgAchievement> _achievementList = new List<NsGpgAchievement>();

	public void Initialize(List<GPAchievement> gpAchievementList, List<NsGpgAchievementScript> scriptList) {

		// Repeated calls return here, so the update handler is subscribed only once.
		if (_isInitialized) {
			return;
		}

		// initialize _achievementList and set callbacks

		GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;

		for (var i = 0; i < scriptList.Count; i++) {
			var newItem = new NsGpgAchievement();
			newItem._script = scriptList[i];
			newItem._isAchieved = false;
			_achievementList.Add(newItem);
		}

		for (var i = 0; i < gpAchievementList.Count; i++) {
			var item = gpAchievementList[i];
			item.Name = "Test";
			SetState(item.Id, GPAchievementState.STATE_UNLOCKED == item.State);
		}

		_isInitialized = true;
	}
	
	private void SetState(string id, bool isAchieved) {
		var result = _achievementList.Find(info => info._script.id == id);
		// Ids with no matching script are ignored.
		if (null == result) {
			return;
		}

		result._isAchieved = isAchieved;
	}

	private void OnAchievementUpdated(GP_AchievementResult result) {

		switch (result.Response) {
		case GP_GamesStatusCodes.STATUS_ACHIEVEMENT_UNKNOWN:
			// Clearing the flag lets a later Check request this unlock again.
			SetState(result.achievementId, false);
			NsLog.Log("failed to OnAchievementUpdated {0}", result.Response);
			break;
		case GP_GamesStatusCodes.STATUS_ACHIEVEMENT_UNLOCK_FAILED:
			SetState(result.achievementId, false);
			NsLog.Log("failed to OnAchievementUpdated {0}", result.Response);
			break;
		case GP_GamesStatusCodes.STATUS_ACHIEVEMENT_UNLOCKED:
			NsLog.Log("succeed to OnAchievementUpdated {0}", result.Response);
			break;
		default:
			break;
		}
	}

	public void Check(GpgAchievementType type, int numGoal) {
		CheckIsNumGoalEqualOrMore(type, numGoal);
	}
	
	// checker functions

	private void CheckIsNumGoalEqualOrMore(GpgAchievementType type, int numGoal) {
		var finded = _achievementList.FindAll(info => info._script.type == type);
		for (int i = 0; i < finded.Count; i++) {
			if (finded[i]._isAchieved) {
				continue;
			}
			if (finded[i]._script.numGoal <= numGoal) {
				// The flag is set before the request, so repeated Check calls send one unlock per
				// achievement; with goals 10 and 50 and numGoal 30, only the goal-10 entry
				// unlocks.
				finded[i]._isAchieved = true;
				Singleton<GooglePlayManager>.Instance.UnlockAchievementById(finded[i]._script.id);
			}
		}
	}
}
