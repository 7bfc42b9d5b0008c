/*
 * Describes one skill event as an NsSkillAction value and dispatches it, by the action type in its
 * actionInfo, to a handler in a singleton manager. NsSkillActionInfo.Create builds the info
 * subclass that matches a type. The manager's Initialize must run before any dispatch, because it
 * builds the type-to-handler map. Active dispatches only during offline play. The ActiveSkill
 * handler writes the skill ID into the slot's reservedSkillID, and the ActiveBuff handler has an
 * empty body.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsSkillActionInfo
{
	public SkillActionType actionType;

	//------------------------------------------------------------------
	public static NsSkillActionInfo Create(SkillActionType actType)
	{
		// Any type other than ActiveSkill or ActiveBuff leaves info null, so Create returns null
		// and callers must check the result.
		NsSkillActionInfo info = null;

		switch( actType )
		{
		case SkillActionType.ActiveSkill :	info = new NsActiveSkillInfo();	break;
		case SkillActionType.ActiveBuff :	info = new NsActiveBuffInfo();	break;
		}

		if( null != info )
			info.actionType = actType;

		return info;
	}
}

//---------------------------------------------------------------------
public class NsActiveSkillInfo : NsSkillActionInfo
{
	public int		skillID;
}

//---------------------------------------------------------------------
public class NsActiveBuffInfo : NsSkillActionInfo
{
	public int		buffGroupIndex;
}


//---------------------------------------------------------------------
public struct NsSkillAction
{
	public NsSkillSlot				skillSlot;
	public SkillEventType			eventType;
	public NsSkillActionInfo		actionInfo;
	public NsBaseObject				attacker;
	public NsBaseObject				victime;

	//------------------------------------------------------------------
	public void  Initialize()
	{
		// Resets every field so that a reused struct carries no slot, info or objects from an
		// earlier action.
		skillSlot	= null;
		eventType	= SkillEventType.None;
		actionInfo	= null;
		attacker	= null;
		victime		= null;
	}	
}



//---------------------------------------------------------------------
public class NsSkillActionManager : NsSingletonManaged<NsSkillActionManager>
{
	public delegate void SkillActionFunc(ref NsSkillAction info);
	
	//---------------------
	Dictionary<SkillActionType, SkillActionFunc> _actionMap;

	//------------------------------------------------------------------
	public static void Active(ref NsSkillAction info)
	{
		// During online play the call is dropped entirely; nothing here keeps it for later.
		if( false == NsSingletonBehaviour<NsMainScript>.instance._isOnline )
		{
			NsSingletonManaged<NsSkillActionManager>.instance.ActiveInteranl(ref info);
		}
	}

	//------------------------------------------------------------------
	public void Initialize()
	{
		_actionMap = new Dictionary<SkillActionType, SkillActionFunc>();

		_actionMap.Add(SkillActionType.ActiveSkill, new SkillActionFunc(ActiveSkill));
		_actionMap.Add(SkillActionType.ActiveBuff, new SkillActionFunc(ActiveBuff));
	}

	//------------------------------------------------------------------
	public void ActiveInteranl(ref NsSkillAction info)
	{
		SkillActionFunc func = null;

		// actionInfo must be set before dispatch, and a type with no registered handler is ignored
		// without error.
		if( _actionMap.TryGetValue( info.actionInfo.actionType, out func ) )
		{
			func.Invoke(ref info);
		}
	}
	

	//------------------------------------------------------------------
	void ActiveSkill(ref NsSkillAction info)
	{
		// The cast requires actionInfo to be an NsActiveSkillInfo, which Create produces for
		// ActiveSkill, and skillSlot must be non-null.
		NsActiveSkillInfo active = (NsActiveSkillInfo)info.actionInfo;

		info.skillSlot.reservedSkillID = active.skillID;
	}

	//------------------------------------------------------------------
	void ActiveBuff(ref NsSkillAction info)
	{
	}
}
