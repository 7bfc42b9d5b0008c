/*
 * Property attribute holding a tooltip string that is set once in the constructor.
 */
using UnityEngine;

public class NsToolTip : PropertyAttribute 
{
	public readonly string tooltip;
	
	public NsToolTip( string tooltip ) {
		this.tooltip = tooltip;
	}
}
