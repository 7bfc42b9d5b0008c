/*
 * Loads and stores the game's settings record as XML. NsDetail is written as attributes on a ROOT
 * element, turned into bytes, passed through NsSecurity.EncryptDES and saved under one key with
 * FFUtil, while NsDetailUnsafe (language only) goes to a second key without that step. Loading
 * reverses the chain, and when a key holds nothing a default record is written first and then
 * returned. Every write stamps currentVersion, while loading picks which attributes to read from
 * the stored version, so an older file takes the current layout on its next write.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using SelveTia;

public class NsGameSaveData : NsSingletonManaged<NsGameSaveData> {

	/// <summary>
	/// Only a file whose stored version equals this value takes the full read path in
	/// LoadSaveDataXml, so raising it needs a matching branch there.
	/// </summary>
	private const uint currentVersion = 8;
	private const string SAVE_DATA_NAME_OLD = "SaveData";
	private const string SAVE_DATA_NAME = "ff_ck_SaveData_1";
	private const string SAVE_DATA_UNSAFE_NAME = "ff_ck_SaveData_1_unsafe";
	// Xml Definitions
	private const string SAVE_DATA_XML_VERSION = "Version";
	// version 1 -----
	private const string SAVE_DATA_XML_EQUIPPED_SKILL = "Equipped_skill";
	private const string SAVE_DATA_XML_INDEX = "Index";
	private const string SAVE_DATA_XML_SOUND = "Sound";
	private const string SAVE_DATA_XML_BGM = "BGM";
	// version 2 -----
	private const string SAVE_DATA_XML_WATCHEDADTIME_GM = "WATCHEDADTIME_GM";
	private const string SAVE_DATA_XML_WATCHEDADTIME_PP = "WATCHEDADTIME_PP";
	// version 3 -----
	private const string SAVE_DATA_XML_USED_COUPON = "UsedCoupon";
	// version 4 -----
	private const string SAVE_DATA_XML_QUALITY_INDEX = "QualityIndex";
	// version 6 -----
	private const string SAVE_DATA_XML_PUSHNOTIFY = "PushNotify";
	// version 7 -----
	private const string SAVE_DATA_XML_ASK_RATE = "AskRate";
	// version 8 -----
	private const string SAVE_DATA_XML_QUEST_INDEX = "QuestIndex";
	private const string SAVE_DATA_XML_QUEST_CURRENT = "QuestCurrent";
	private const string SAVE_DATA_XML_UNSAFE_LANGUAGE = "Language";

	/// <summary>
	/// A fresh record has sound, BGM, push notification and the rating prompt on, quality index 2,
	/// no equipped skill or quest (-1), zero quest progress and both ad times at DateTime.MinValue.
	/// Fields that an older file lacks keep these values after loading.
	/// </summary>
	public class NsDetail {
                
		/// <summary>
		/// After loading this holds the version read from the file, not currentVersion;
		/// WriteSaveDataXml ignores it and always writes currentVersion.
		/// </summary>
		public uint _version;
		public bool _isHearSound;
		public bool _isHearBgm;
		private int _equippedSkill;
		private DateTime _watchedTimeAdsGM;
		private DateTime _watchedTimeAdsPP;
		private List<string> _usedCoupon;
		// Version 4~
		private int _qualityIndex;
		// Version 6~
		public bool _isNotificationPush;
		// Version 7~
		public bool _isAskRate;
		// Version 8~
		private int _questIndex;
		private int _numQuestProgress;

		public NsDetail() {
			_version = currentVersion;
			_equippedSkill = -1;
			_isHearSound = true;
			_isHearBgm = true;
			_isNotificationPush = true;
			_watchedTimeAdsGM = DateTime.MinValue;
			_watchedTimeAdsPP = DateTime.MinValue;
			_usedCoupon = new List<string>();
			_qualityIndex = 2;
			_isAskRate = true;
			_questIndex = -1;
			_numQuestProgress = 0;
		}

		public int equippedSkill {
			get { return _equippedSkill; }
		}

		public DateTime watchedTimeAdsGM {
			get { return _watchedTimeAdsGM; }
		}

		public DateTime watchedTimeAdsPP {
			get { return _watchedTimeAdsPP; }
		}

		public List<string> usedCoupon {
			get { return _usedCoupon; }
		}

		public int qualityIndex {
			get { return _qualityIndex; }
			set { _qualityIndex = value; }
		}

		public int questIndex {
			get { return _questIndex; }
			set { _questIndex = value; }
		}

		public int numQuestProgress {
			get { return _numQuestProgress; }
			set { _numQuestProgress = value; }
		}

		public void SetEquippedSkill(int index) {
			this._equippedSkill = index;
		}
		
		public void ClearEquippedSkill() {
			this._equippedSkill = -1;
		}
		
		public void UpdateGMAdTime(DateTime nowtime) {
			this._watchedTimeAdsGM = nowtime;
		}

		public void UpdatePPAdTime(DateTime nowtime) {
			this._watchedTimeAdsPP = nowtime;
		}
		
		public void AddNotifiedCoupon(string str) {
			this._usedCoupon.Add(str);
		}

		public bool IsNotifiedCoupon(string str) {
			// Find returns null when no entry matches, so this is a membership test on exact
			// string equality.
			return (null != _usedCoupon.Find(delegate(string s) { return s == str; }));
		}
	}

	public class NsDetailUnsafe {

		public string language;
		
		public NsDetailUnsafe() {
			language = string.Empty;
		}
	}

	public NsGameSaveData() {}

	public NsDetail LoadSaveData() {

		// A record under the earlier key is deleted, not migrated; loading continues from
		// SAVE_DATA_NAME only.
		if (FFUtil.IsExistPlayerPrefs(SAVE_DATA_NAME_OLD)) {
			FFUtil.DeleteBinaryFormat(SAVE_DATA_NAME_OLD);
			NsLog.Log("old save playerprefs was deleted");
		}

		NsDetail result = null;

		var bin = (byte[])FFUtil.LoadBinaryFormat(SAVE_DATA_NAME);
		// No stored bytes means a first run, so a default NsDetail is saved and returned and later
		// loads find a record.
		if (bin == null) {
			result = WriteNewSaveData();
		} else {
			// Can return null when the decrypted XML has no root element.
			result = LoadSaveDataXml(NsSecurity.DecryptDES(bin));
		}

		return result;
	}

	private NsDetail WriteNewSaveData() {
		var result = new NsDetail();
		FFUtil.SaveBinaryFormat(SAVE_DATA_NAME, NsSecurity.EncryptDES(WriteSaveDataXml(result)));
		return result;
	}

	public void WriteSaveData(NsDetail saveData) {
		FFUtil.SaveBinaryFormat(SAVE_DATA_NAME, NsSecurity.EncryptDES(WriteSaveDataXml(saveData)));
	}
	
	private byte[] WriteSaveDataXml(NsDetail newSaveData) {

		var resultDoc = new XmlDocument();
		
		var declaration = resultDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
		resultDoc.AppendChild(declaration);
		
		var elemRoot = resultDoc.CreateElement("ROOT");
		resultDoc.AppendChild(elemRoot);
		
		// Version (!important)
		elemRoot.SetAttribute(SAVE_DATA_XML_VERSION, currentVersion.ToString());
		
		// elements
		elemRoot.SetAttribute(SAVE_DATA_XML_EQUIPPED_SKILL, newSaveData.equippedSkill.ToString());
		// Booleans are stored as their ToString text (True/False) and read back through
		// NsStringUtil.ToBoolean.
		elemRoot.SetAttribute(SAVE_DATA_XML_SOUND, newSaveData._isHearSound.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_BGM, newSaveData._isHearBgm.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_WATCHEDADTIME_GM, newSaveData.watchedTimeAdsGM.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_WATCHEDADTIME_PP, newSaveData.watchedTimeAdsPP.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_QUALITY_INDEX, newSaveData.qualityIndex.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_PUSHNOTIFY, newSaveData._isNotificationPush.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_ASK_RATE, newSaveData._isAskRate.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_QUEST_INDEX, newSaveData.questIndex.ToString());
		elemRoot.SetAttribute(SAVE_DATA_XML_QUEST_CURRENT, newSaveData.numQuestProgress.ToString());
		
		// Coupons become attributes Index0, Index1, … on a child element in list order; ["A","B"]
		// gives Index0="A" Index1="B". Both readers rely on this unbroken numbering from 0.
		var elemUsedCoupon = resultDoc.CreateElement(SAVE_DATA_XML_USED_COUPON);
		elemRoot.AppendChild(elemUsedCoupon);
		
		for (var i = 0; i < newSaveData.usedCoupon.Count; i++) {
			elemUsedCoupon.SetAttribute(SAVE_DATA_XML_INDEX + i.ToString(), newSaveData.usedCoupon[i]);
		}

		// Only the plain XML bytes are produced here; WriteSaveData and WriteNewSaveData encrypt
		// them before saving.
		return Encoding.Default.GetBytes(resultDoc.OuterXml);
	}

	private NsDetail LoadSaveDataXml(byte[] loadData) {
		
		var ms = new MemoryStream(loadData);

		var doc = new XmlDocument();
		// With no resolver the parser fetches no external DTDs or entities while loading.
		doc.XmlResolver = null;
		doc.Load(ms);
		
		var elemRoot = doc.DocumentElement;
		
		// A document without a root yields null instead of a default record, and LoadSaveData
		// passes that null on to its caller.
		if (null == elemRoot) {
			return null;
		}

		var result = new NsDetail();

		// Version
		result._version = NsStringUtil.ToUInt(elemRoot.GetAttribute(SAVE_DATA_XML_VERSION), 0);

		// no reading version checks are needed because of missing member default values

		// Version 1
		result.SetEquippedSkill(NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_EQUIPPED_SKILL), 0));
		result._isHearSound = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_SOUND), false);
		result._isHearBgm = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_BGM), false);

		// Version 2
		// because the value of 'PP' may be changed in these days(2014.12.17), separate the GM and PP.
		DateTime watchedTime;
		// GetAttribute returns an empty string for a missing attribute; TryParse then fails and
		// sets watchedTime to DateTime.MinValue, the same value a fresh record holds.
		DateTime.TryParse(elemRoot.GetAttribute(SAVE_DATA_XML_WATCHEDADTIME_GM), out watchedTime);
		result.UpdateGMAdTime(watchedTime);
		DateTime.TryParse(elemRoot.GetAttribute(SAVE_DATA_XML_WATCHEDADTIME_PP), out watchedTime);
		result.UpdatePPAdTime(watchedTime);

		// Only a file stamped with currentVersion reads every field here; any other stored version
		// goes to the else branch, which reads just the fields that version had.
		if (currentVersion == result._version) {

			// Version 3
			var usedcouponNodeLists = elemRoot.SelectSingleNode(SAVE_DATA_XML_USED_COUPON) as XmlElement;
			// The attribute count bounds the index, so three attributes read Index0, Index1 and
			// Index2.
			for (var i = 0; i < usedcouponNodeLists.Attributes.Count; i++) {
				result.AddNotifiedCoupon(usedcouponNodeLists.GetAttribute(SAVE_DATA_XML_INDEX + i.ToString()));
			}

			// Version 4
			result.qualityIndex = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUALITY_INDEX), 0);

			// Version 6
			result._isNotificationPush = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_PUSHNOTIFY), false);

			// Version 7
			result._isAskRate = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_ASK_RATE), false);

			// Version 8
			result.questIndex = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUEST_INDEX), 0);
			result.numQuestProgress = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUEST_CURRENT), 0);

		} else {

			// Coupons exist from version 3 on, so versions 3 to 7 read them through the loader
			// that tolerates a missing element; lower versions keep an empty list.
			if (result._version >= 3 && result._version <= 7) {
				LoadUsedCouponOld(result, elemRoot);
			}
			// Versions 4 and 5 add only the quality index, 6 adds push notification and 7 adds the
			// rating prompt; each older version keeps defaults for what it lacks, and all of them
			// keep the quest defaults (-1 and 0).
			switch (result._version) {
			case 4:
				LoadVersionFrom4(result, elemRoot);
				break;
			case 5:
				LoadVersionFrom5(result, elemRoot);
				break;
			case 6:
				LoadVersionFrom6(result, elemRoot);
				break;
			case 7:
				LoadVersionFrom7(result, elemRoot);
				break;
			default:
				break;
			}
		}

		return result;
	}

	private void LoadUsedCouponOld(NsDetail saveData, XmlElement elemRoot) {
		// Version 3
		var usedcouponNodeLists = elemRoot.SelectSingleNode(SAVE_DATA_XML_USED_COUPON) as XmlElement;
		// An absent coupon element leaves the list empty.
		if (null == usedcouponNodeLists) {
			return;
		}
		for (var i = 0; i < usedcouponNodeLists.Attributes.Count; i++) {
			saveData.AddNotifiedCoupon(usedcouponNodeLists.GetAttribute(SAVE_DATA_XML_INDEX + i.ToString()));
		}
	}

	private void LoadVersionFrom4(NsDetail saveData, XmlElement elemRoot) {
		// Version 4
		saveData.qualityIndex = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUALITY_INDEX), 0);
	}

	private void LoadVersionFrom5(NsDetail saveData, XmlElement elemRoot) {
		// Version 5
		saveData.qualityIndex = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUALITY_INDEX), 0);
	}

	private void LoadVersionFrom6(NsDetail saveData, XmlElement elemRoot) {
		// Version 6
		saveData.qualityIndex = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUALITY_INDEX), 0);
		saveData._isNotificationPush = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_PUSHNOTIFY), false);
	}

	private void LoadVersionFrom7(NsDetail saveData, XmlElement elemRoot) {
		// Version 7
		saveData.qualityIndex = NsStringUtil.ToInt(elemRoot.GetAttribute(SAVE_DATA_XML_QUALITY_INDEX), 0);
		saveData._isNotificationPush = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_PUSHNOTIFY), false);
		saveData._isAskRate = NsStringUtil.ToBoolean(elemRoot.GetAttribute(SAVE_DATA_XML_ASK_RATE), false);
	}

	/// <summary>
	/// Same first-run flow as LoadSaveData, but for the language record, and the stored bytes are
	/// parsed directly with no DecryptDES step.
	/// </summary>
	public NsDetailUnsafe LoadSaveDataUnsafe() {
		NsDetailUnsafe result = null;

		var bin = (byte[])FFUtil.LoadBinaryFormat(SAVE_DATA_UNSAFE_NAME);
		if (bin == null) {
			result = WriteNewSaveDataUnsafe();
		} else {
			result = LoadSaveDataXmlUnsafe(bin);
		}
		
		return result;
	}

	private NsDetailUnsafe WriteNewSaveDataUnsafe() {
		var result = new NsDetailUnsafe();
		FFUtil.SaveBinaryFormat(SAVE_DATA_UNSAFE_NAME, WriteSaveDataXmlUnsafe(result));
		return result;
	}
	
	public void WriteSaveDataUnsafe(NsDetailUnsafe saveData) {
		FFUtil.SaveBinaryFormat(SAVE_DATA_UNSAFE_NAME, WriteSaveDataXmlUnsafe(saveData));
	}
	
	private byte[] WriteSaveDataXmlUnsafe(NsDetailUnsafe newSaveData) {
		
		var resultDoc = new XmlDocument();
		
		var declaration = resultDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
		resultDoc.AppendChild(declaration);
		
		var elemRoot = resultDoc.CreateElement("ROOT");
		resultDoc.AppendChild(elemRoot);
		
		// elements
		elemRoot.SetAttribute(SAVE_DATA_XML_UNSAFE_LANGUAGE, newSaveData.language.ToString());
		
		return Encoding.Default.GetBytes(resultDoc.OuterXml);
	}

	/// <summary>
	/// A missing Language attribute yields an empty string, the same as a fresh NsDetailUnsafe.
	/// </summary>
	private NsDetailUnsafe LoadSaveDataXmlUnsafe(byte[] loadData) {
		
		var ms = new MemoryStream(loadData);
		
		var doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(ms);
		
		var elemRoot = doc.DocumentElement;
		
		if (null == elemRoot) {
			return null;
		}
		
		var result = new NsDetailUnsafe();
		result.language = elemRoot.GetAttribute(SAVE_DATA_XML_UNSAFE_LANGUAGE);

		return result;
	}
}
