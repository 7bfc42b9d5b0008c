/*
 * Field attribute holding one text string; it is kept only where UNITY_EDITOR is defined.
 */
using System;
using System.Diagnostics;

[Conditional("UNITY_EDITOR")]
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class NsUITextAttribute : Attribute
{
	public string text;
	public NsUITextAttribute(string _text)
	{
		text = _text;
	}
}
