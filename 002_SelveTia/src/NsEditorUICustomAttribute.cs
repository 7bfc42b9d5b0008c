/*
 * Adds a callback to the editor display attribute. The constructor looks up a public method by
 * name on the given type and binds it as a delegate that takes the attribute, the field info and
 * the value.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEditor;
using UnityEngine;

[Conditional("UNITY_EDITOR")]
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class NsEditorUICustomAttribute : NsEditorUIAttribute
{
	public delegate void CustomEditorDelegate(NsEditorUIAttribute attribute, FieldInfo fieldInfo, object value);
	public CustomEditorDelegate customEditorFunc;

	public NsEditorUICustomAttribute(string name, Type classType, string delegateFuncName)
		: base( name, true ) {
		// delegateFuncName must not be null, since its Length is read; a null type or an empty
		// name leaves customEditorFunc null.
		if( null != classType && 0 != delegateFuncName.Length ) {
			customEditorFunc = (CustomEditorDelegate)Delegate.CreateDelegate( typeof(CustomEditorDelegate), classType.GetMethod( delegateFuncName ) );
		}
	}
}
