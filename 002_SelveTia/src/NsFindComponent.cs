/*
 * Extension method that searches a GameObject's whole hierarchy for a Transform with an exact
 * name, and logs an error when none matches.
 */
using UnityEngine;

public static class NsFindComponent
{
	/**
	 * @brief 일치하는 오브젝트의 Transform을 찾아서 넌다.
	 */
	public static bool FindTransformByName(this GameObject gameObject, string name, out Transform findTransform)
	{
		// The true argument includes inactive objects, and the array also holds the root's own
		// Transform, so the root itself can match.
		Transform[] transforms = gameObject.transform.GetComponentsInChildren<Transform>(true);
		
		// If several objects share the name, the first one in the array's order is returned.
		findTransform = System.Array.Find(transforms, child => child.name == name);
		bool result = (null != findTransform);
		if (!result)
		{
			NsLog.Error("[NsFindComponent] Find Not attachNodeName, gameObject Name : {0}, findName : {1}", gameObject.name, name);
		}
		return result;
	}
}
