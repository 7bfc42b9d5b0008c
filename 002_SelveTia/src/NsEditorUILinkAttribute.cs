/*
 * Adds a one-argument link callback to the editor display attribute, bound by reflection from a
 * public method named on the given type.
 */
using System;
using System.Diagnostics;
using UnityEditor;
using UnityEngine;


[Conditional("UNITY_EDITOR")]
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class NsEditorUILinkAttribute : NsEditorUIAttribute
{
	public delegate void LinkDelegate(object linkData);

	public LinkDelegate		linkFunc;
	public bool		isLink;

	public NsEditorUILinkAttribute( string name, Type classType, string linkFuncName )
		: base( name, true ) {
		isLink = false;

		// isLink turns true only here, so a null type or an empty name leaves both isLink false
		// and linkFunc null.
		if( null != classType && 0 != linkFuncName.Length ) {
			isLink = true;
			linkFunc = (LinkDelegate)Delegate.CreateDelegate( typeof(LinkDelegate), classType.GetMethod( linkFuncName ) );
		}
	}
}
