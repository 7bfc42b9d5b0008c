using UnityEngine;
using System.Collections.Generic;

/// Trigger Information
/// base Information
public class NsTriggerInfo
{
	/// trigger type
	public TriggerType triggerType;
	
	/// trigger index
	public uint triggerID;
	
	/// isRepeat
	public bool isRepeat;

	/// effectIndex
	public int effectIndex;
	
	/// action list
	public List<NsActionInfo> actionList;
	
	/// <summary>
	/// Subclasses add timing fields; the action list starts empty so the manager can loop over it
	/// at once.
	/// </summary>
	public NsTriggerInfo()
	{
		actionList = new List<NsActionInfo>();
	}
}

/// Trigger information
/// time Information
public class NsTimeTriggerInfo : NsTriggerInfo
{
	/// active time
	public float activeTime;

	/// repeat cycle time
	public float repeatTime;

	/// <summary>
	/// activeTime and repeatTime keep their default of zero until map data sets them.
	/// </summary>
	public NsTimeTriggerInfo() {}
}

/// Trigger Information
/// Collider Information
public class NsColTriggerInfo : NsTriggerInfo
{
	/// 체크 지속 시간
	public float holdingTime;

	/// 반복 시간 
	public float repeatTime;

	/// 충돌 구간 이동 여부
	public bool isMovable;

	/// <summary>
	/// NsTriggerManager.OnDamage skips triggers whose isMovable is true.
	/// </summary>
	public NsColTriggerInfo() {}
}
