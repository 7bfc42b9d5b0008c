/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
using UnityEngine;
using System.Reflection.Emit;
using UnityEditor;

public class NsCustomEditorGUI
{
	public NsCustomEditorGUI()
	{
	}
}
