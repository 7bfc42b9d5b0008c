/*
 * UI helpers: extension methods find a component on a named child or on every direct child, and
 * sprites are loaded by file name from the resource manager's texture bundle. Other helpers format
 * a countdown from seconds and parent one RectTransform under another. The WorldObject and
 * Character enums end in Max, which equals the count of members before it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class NsUIUtil
{
	private static string noIconPath = "Texture/UI/Icon_no";

	public enum WorldObject
	{
		EnergyBall = 0,
		BuffItemTransform,
		BuffItemSpeed,
		BuffItemHp,
		BuffItemSuper,
		BuffItemAttack,
		BuffItemDefence,
		BuffItemSlow,
		BuffItemDamage,
		FlagRed,
		FlagBlue,
		BuffItemLife,
		FlagCommon,
		Max
	};

	/**
	 * @brief 특정 오브젝트 하위에 있는 오브젝트를 찾는다.
	 */
	public static T FindChild<T>(this Transform transform, string name) where T : Component
	{
		// Transform.FindChild matches a direct child by name, or a slash-separated path.
		Transform findTransform = transform.FindChild(name);
		if(null == findTransform)
		{
			NsLog.Error("[ " + name + " ]를 찾을 수 없음");
			return null;
		}

		T component = findTransform.GetComponent<T>();
		if (null == component)
		{
			NsLog.Error("[ " + typeof(T).ToString() + " ]를 찾을 수 없음");
			return default(T);
		}

		return component;
	}

	public static bool FindChildren<T>(this Transform transform, List<T> list) where T : Component
	{
		// The list is cleared first, so it holds only this call's results; only direct children
		// are checked, and the return value tells whether any had T.
		list.Clear();
		for(int childCount = 0; childCount < transform.childCount; ++childCount)
		{
			Transform childTransform = transform.GetChild(childCount);
			T t = childTransform.GetComponent<T>();
			if(null == t)
			{
				continue;
			}

			list.Add(t);
		}
		return (list.Count != 0);
	}

	public static Sprite GetSpriteByFileName(string filePath)
	{
		if (string.IsNullOrEmpty(filePath))
		{			
			// Null or empty names load the no-icon sprite; other names are looked up under
			// Texture/UI/.
			filePath = noIconPath;
		}
		else
		{
			filePath = "Texture/UI/" + filePath;	// 지정된 폴더로 찾습니다.
		}

		Sprite sprite = NsSingletonBehaviour<NsResourceManager>.instance.Load<Sprite>(filePath, NsBundleInfo.Textures);
		return sprite;
	}

	public enum Character
	{
		Warrior = 0,
		Archer,
		Knight,
		Wizard,
		Frog,
		Tower,
		WarriorNPC,
		ArcherNPC,
		KnightNPC,
		WizardNPC,
		Assassin,
		TestNpc,
		WarriorTest,
		Max
	};

	public enum SecondFormatType
	{
		sss = 0,
		mmss
	}

	public static string ConvertFromSecond(SecondFormatType type, float second)
	{
		string str = string.Empty;

		switch (type)
		{
			case SecondFormatType.sss:
				// Ceil rounds partial seconds up, e.g. 4.2 shows as "005".
				str = string.Format("{0:000}", Mathf.Ceil(second));
				break;
			case SecondFormatType.mmss:
				TimeSpan ts = TimeSpan.FromSeconds(Mathf.Ceil(second));
				// Only the minutes and seconds parts are shown, so 3725 seconds (1h 2m 5s)
				// displays as 02:05.
				str = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
				break;
			default:
				NsLog.Error("변경 할 수 없습니다. {0}", type.ToString());
				break;
		}

		return str;
	}

	public static bool Attach(GameObject parent, GameObject obj)
	{
		var parentRT = parent.GetComponent<RectTransform>();
		if (null == parentRT)
		{
			return false;
		}

		var objRT = obj.GetComponent<RectTransform>();
		if (null == objRT)
		{
			return false;
		}

		// SetParent with false keeps local values, so the zero anchored position and unit scale
		// set here stay in place under the new parent.
		objRT.anchoredPosition = Vector2.zero;
		objRT.localScale = Vector3.one;
		objRT.SetParent(parentRT, false);

		return true;
	}
}	// class NsUIUtil
