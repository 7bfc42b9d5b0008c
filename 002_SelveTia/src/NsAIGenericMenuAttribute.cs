/*
 * Tags a field with an AI behaviour node category, a name and an optional description that
 * defaults to empty; the tag is kept only where UNITY_EDITOR is defined.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEditor;

[AttributeUsage(AttributeTargets.Field)]
[Conditional("UNITY_EDITOR")]
public class NsAIGenericMenuAttribute : Attribute
{
	public AIBehaviorNodeCategoryType category;
	public string name;
	public string description;

	public NsAIGenericMenuAttribute(AIBehaviorNodeCategoryType category, string name, string description = "")
	{
		this.category = category;
		this.name = name;
		this.description = description;
	}
}
