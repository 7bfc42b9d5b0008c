using UnityEngine;

// for Editor
public class NsMapToolManager
{
	/// <summary>
	/// Has only an empty constructor and keeps no state.
	/// </summary>
	public NsMapToolManager()
	{	
	}
}
