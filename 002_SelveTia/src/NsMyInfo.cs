/*
 * Holds the local player's session fields, settings and gameplay values as a singleton. The
 * gameplay values (stage, continues, HP, money, jewels, status levels, purchased skills, clear
 * flag, game status and skill cooldown) are kept only as byte arrays from
 * NsSecurity.EncryptDESMemory and decoded on each property get, so every change has to pass
 * through a setter. VerifyUserData fills the user-data fields that were never set, and
 * ClearPlayInfo resets the per-run values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NsMyInfo : NsSingletonManaged<NsMyInfo> {

	public uint _sessionId;
	public int _slotId;
	public string _nickName;
	public TeamType _teamType;

	private int _selectedCharSlotIndex;

	private string _localPushCoupon;
	private bool _isLowQuality;
	private bool _isNotificationPush;
	private int _numQuestAccumProgress;

	private byte[] _isFirstEnrancePlay;
	private byte[] _currentStage;
	private byte[] _numLeftContinue;
	private byte[] _hp;
	private byte[] _money;
	private byte[] _jewel;

	private byte[] _statusLevels;

	private byte[] _purchasedSkills;

	private byte[] _isAllCleared;

	private byte[] _gameStatus;

	private byte[] _currentSkillBeginCooltime;
	private byte[] _currentSkillMaxCooltime;

	/// <summary>
	/// A weak reference, so this holder does not keep the character object alive.
	/// </summary>
	private WeakReference _characterObject;

	public NsMyInfo() {
		_slotId = 0;
		_selectedCharSlotIndex = 0;
	}

	public string nickName {
		get { return _nickName; }
		set { _nickName = value; }
	}

	public int selectedCharSlotIndex {
		get { return _selectedCharSlotIndex; }
	}

	public string localPushCoupon {
		get { return _localPushCoupon; }
		set { _localPushCoupon = value; }
	}

	public bool isLowQuality {
		get { return _isLowQuality; }
		set { _isLowQuality = value; }
	}
	
	public bool isNotificationPush {
		get { return _isNotificationPush; }
		set { _isNotificationPush = value; }
	}

	public int numQuestAccumProgress {
		get { return _numQuestAccumProgress; }
		set { _numQuestAccumProgress = value; }
	}

	public bool isFirstEnrancePlay {
		get { return (bool)NsSecurity.DecryptDESMemory(_isFirstEnrancePlay); }
		set { _isFirstEnrancePlay = NsSecurity.EncryptDESMemory(value); }
	}

	public int currentStage {
		get { return (int)NsSecurity.DecryptDESMemory(_currentStage); }
		set { _currentStage = NsSecurity.EncryptDESMemory(value); }
	}

	private int numLeftContinue {
		get { return (int)NsSecurity.DecryptDESMemory(_numLeftContinue); }
		set { _numLeftContinue = NsSecurity.EncryptDESMemory(value); }
	}

	public float hp {
		get { return (float)NsSecurity.DecryptDESMemory(_hp); }
		set { _hp = NsSecurity.EncryptDESMemory(value); }
	}

	public int money {
		get { return (int)NsSecurity.DecryptDESMemory(_money); }
		set { _money = NsSecurity.EncryptDESMemory(value); }
	}

	public int jewel {
		get { return (int)NsSecurity.DecryptDESMemory(_jewel); }
		set { _jewel = NsSecurity.EncryptDESMemory(value); }
	}

	public int[] statusLevels {
		get { return (int[])NsSecurity.DecryptDESMemory(_statusLevels); }
		private set { _statusLevels = NsSecurity.EncryptDESMemory(value); }
	}

	public List<int> purchasedSkills {
		get { return (List<int>)NsSecurity.DecryptDESMemory(_purchasedSkills); }
		private set { _purchasedSkills = NsSecurity.EncryptDESMemory(value); }
	}

	public bool isAllCleared {
		get { return (bool)NsSecurity.DecryptDESMemory(_isAllCleared); }
		private set { _isAllCleared = NsSecurity.EncryptDESMemory(value); }
	}

	public int[] gameStatus {
		get { return (int[])NsSecurity.DecryptDESMemory(_gameStatus); }
		private set { _gameStatus = NsSecurity.EncryptDESMemory(value); }
	}

	public float currentSkillBeginCooltime {
		get { return (float)NsSecurity.DecryptDESMemory(_currentSkillBeginCooltime); }
		private set { _currentSkillBeginCooltime = NsSecurity.EncryptDESMemory(value); }
	}

	public float currentSkillMaxCooltime {
		get { return (float)NsSecurity.DecryptDESMemory(_currentSkillMaxCooltime); }
		private set { _currentSkillMaxCooltime = NsSecurity.EncryptDESMemory(value); }
	}

	public NsCharacterObject characterObject {
		get {
			if (null == _characterObject) {
				return null;
			}
			// Target becomes null once the object has been collected, so the getter returns null
			// in that case too.
			return (_characterObject.Target as NsCharacterObject);
		}
		set {
			_characterObject = new WeakReference(value);
		}
	}

	public void AdvanceStage() {
		currentStage++;
	}

	/// <summary>
	/// Continues refill to the NsPlayConstant maximum; money, jewels, levels, skills and game
	/// status are left as they are.
	/// </summary>
	public void ClearPlayInfo() {
		isFirstEnrancePlay = true;
		currentStage = 0;
		numLeftContinue = NsSingletonManaged<NsPlayConstant>.instance.NumMaxContinue;
		currentSkillBeginCooltime = 0.0f;
		currentSkillMaxCooltime = 0.0f;
	}

	public void ClearAccumInfo() {
		_numQuestAccumProgress = 0;
	}

	public void VerifyUserData() {

		// Only fields that were never set are filled, so loaded values survive; status levels
		// default to six zeros and game status to five.
		if (null == _money) {
			money = 0;
		}
		if (null == _jewel) {
			jewel = 0;
		}
		if (null == _statusLevels) {
			statusLevels = new int[6];
		}
		if (null == _purchasedSkills) {
			purchasedSkills = new List<int>();
		}
		if (null == _isAllCleared) {
			isAllCleared = false;
		}
		if (null == _gameStatus) {
			gameStatus = new int[5];
		}
	}

	public void ResetStatusLevelInfo() {
		statusLevels = new int[6];
	}
	
	public bool IsMyCharacter(int gameID) {
		return (_slotId == gameID);
	}

	public void SetSelectedCharSlotIndex(int index) {
		_selectedCharSlotIndex = index;
	}

	public bool CheckContinue() {
		return (0 < numLeftContinue);
	}
	
	public void UseContinue() {
		numLeftContinue--;
	}

	/// <summary>
	/// Returns false and leaves money unchanged when the balance is short. If the subtraction
	/// yields a larger value than before, as with a negative amount, the stored money becomes 0.
	/// </summary>
	public bool UseMoney(int amount) {
		var leftMoney = money;
		if (leftMoney < amount) {
			return false;
		}
		var tmp = leftMoney;
		leftMoney -= amount;
		if (tmp < leftMoney) {
			leftMoney = 0;
		}
		money = leftMoney;
		return true;
	}

	public int[] AddStatusLevel(StatusUpgradeType type) {
		// The decoded array is edited and then passed back through the setter, because the stored
		// form is the byte array that the setter produces.
		var statusLevels = this.statusLevels;
		statusLevels[(int)type]++;
		this.statusLevels = statusLevels;
		return statusLevels;
	}

	public void SetStatusLevels(int[] levelinfo) {
		// Pads with zeros or drops extra entries to keep exactly six levels; [3, 1] becomes [3, 1,
		// 0, 0, 0, 0].
		if (6 != levelinfo.Length) {
			var result = new int[6];
			for (int i = 0; i < 6; i++) {
				result[i] = (i < levelinfo.Length) ? levelinfo[i] : 0;
			}
			statusLevels = result;
		} else {
			statusLevels = levelinfo;
		}
	}

	public bool HasSkill(int skill) {
		var skillList = purchasedSkills;
		for (int i = 0; i < skillList.Count; i++) {
			if (skill == skillList[i]) {
				return true;
			}
		}
		return false;
	}

	public void AddNewSkill(int skill) {
		var skillList = purchasedSkills;
		// Duplicates are not filtered, and HasSkill stops at the first match.
		skillList.Add(skill);
		purchasedSkills = skillList;
	}

	public void SetSkills(int[] skillinfo) {
		var skillList = new List<int>();
		skillList.AddRange(skillinfo);
		purchasedSkills = skillList;
	}

	public void SetAllCleared(bool isItReal) {
		isAllCleared = isItReal;
	}

	public void SetGameStatus(int[] stats) {
		// Same padding rule as SetStatusLevels, with five entries.
		if (5 != stats.Length) {
			var result = new int[5];
			for (int i = 0; i < 5; i++) {
				result[i] = (i < stats.Length) ? stats[i] : 0;
			}
			gameStatus = result;
		} else {
			gameStatus = stats;
		}
	}

	public void SetGameStatus(GameStatusType index, int value) {
		// Does nothing until game status has been set by VerifyUserData or SetGameStatus(int[]).
		if (null != _gameStatus) {
			var stats = gameStatus;
			stats[(int)index] = value;
			gameStatus = stats;
		}
	}

	public int GetGameStatus(GameStatusType index) {
		if (null != _gameStatus) {
			return gameStatus[(int)index];
		} else {
			// Reading before any game status was set returns 0.
			return 0;
		}
	}
	
	public void SetSkillCooltime(float value) {
		currentSkillMaxCooltime = value;
		// realtimeSinceStartup ignores Time.timeScale, so the cooldown runs on real time.
		currentSkillBeginCooltime = Time.realtimeSinceStartup;
	}

	public float GetLeftSkillCooltime() {
		var currenCooltime = currentSkillBeginCooltime;
		// A begin time of 0 means no cooldown is running.
		if (NsMath.Approximately(currenCooltime, 0.0f, float.Epsilon)) {
			return 0.0f;
		} else {
			float leftTime = currentSkillMaxCooltime - (Time.realtimeSinceStartup - currenCooltime);
			// When time is up both values reset, but this call still returns the non-positive
			// remainder: with max 5 started at 100, a call at 103 returns 2, and a call at 106
			// returns -1 and clears the cooldown.
			if (0 >= leftTime) {
				currentSkillBeginCooltime = 0.0f;
				currentSkillMaxCooltime = 0.0f;
			}
			return leftTime;
		}
	}
}
