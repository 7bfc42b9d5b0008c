/*
 * Returns component T from the first transform named targetName in a depth-first search of parent
 * and its descendants, or default(T) when none exists.
 */
using UnityEngine;

namespace SelveTia
{
	public static class FFNGUIUtil
	{
		//----------------------------------------
		// UI 정보 찾기.
		//----------------------------------------
		public static T FindUI<T>(Transform parent, string targetName)
		{
			Transform tr = FFUtil.GetTransformByName(parent, targetName);
			if(null == tr)
				return default(T);
			
			return tr.gameObject.GetComponent<T>();
		}
	}
}
