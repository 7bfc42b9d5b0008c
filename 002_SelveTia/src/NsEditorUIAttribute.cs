/*
 * Editor-only field attribute holding display settings: label, tooltip, width, disabled, label use
 * and multi-line. By default it gives a 50-wide field with no label; passing isTable as false
 * gives a 100-wide field that shows its label.
 */
using System;
using System.Diagnostics;
using UnityEditor;
using UnityEngine;

[Conditional("UNITY_EDITOR")]
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class NsEditorUIAttribute : Attribute
{
	public const float defaultFieldWidth = 50;
	public string	label;	// Editor 상 표시되는 블록 명칭
	public string	tooltip;

	public float	width;
	public bool		isDisable;
	public bool		useLabel;
	public bool		isMultiLine;	// UITextArea에서 사용하면됨

	public NsEditorUIAttribute(string labelName, bool isTable = true)
	{
		label	 = labelName;
		tooltip  = string.Empty;
		width	 = defaultFieldWidth;
		isDisable = false;
		useLabel = false;
		isMultiLine = false;

		if(!isTable) {
			useLabel = true;
			width = 100;
		}
	}
}
