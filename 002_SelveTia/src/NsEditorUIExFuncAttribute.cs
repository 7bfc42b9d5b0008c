/*
 * Adds an expand callback to the editor display attribute, bound by reflection from a public
 * method named on the given type. The method must have the delegate's signature.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEditor;
using UnityEngine;

[Conditional("UNITY_EDITOR")]
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class NsEditorUIExFuncAttribute : NsEditorUIAttribute
{
	public delegate void ExpandFuncDelegate(NsEditorUIAttribute attribute, FieldInfo fieldInfo, object value);
	public ExpandFuncDelegate func;

	public NsEditorUIExFuncAttribute(string name, Type classType, string delegateFuncName) : base(name, true) {
		// The name must be non-null, since its Length is read; a null type or an empty name leaves
		// func null.
		if (null != classType && 0 != delegateFuncName.Length) {
			func = (ExpandFuncDelegate)Delegate.CreateDelegate(typeof(ExpandFuncDelegate), classType.GetMethod(delegateFuncName));
		}
	}
}
