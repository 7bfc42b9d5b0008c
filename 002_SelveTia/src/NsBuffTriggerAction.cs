/// <summary>
/// Applies a buff group to characters. On the owner path it applies the group to a target that is
/// an NsCharacterObject. On the collided path it applies the group on OnEnter, and on OnLeave it
/// calls RemoveBuff with the group index once per buff listed in that group's script, so a group of
/// three buffs gets three calls. Non-character targets and other collision states are ignored, and
/// the settings come from an NsBuffActionInfo.
/// </summary>
public class NsBuffTriggerAction : NsBaseTriggerAction {
	private bool _zoneOutRemoveBuff;
	private int _buffGroupIndex;
	
	public NsBuffTriggerAction()
	{
		_actionType = TriggerActionType.Buff;
	}
	
	public bool zoneOutRemoveBuff
	{
		get { return _zoneOutRemoveBuff; }
	}
	
	public int buffGroupIndex
	{
		get { return _buffGroupIndex; }
	}
	
	public override void InitScriptInfo(NsActionInfo info)
	{
		base.InitScriptInfo(info);
		
		NsBuffActionInfo buffInfo = info as NsBuffActionInfo;
		_buffGroupIndex = buffInfo.buffGroupIndex;
		_zoneOutRemoveBuff = buffInfo.zoneOutRemoveBuff;
	}
	
	public override void ActiveAction(NsBaseObject target)
	{
		if (target is NsCharacterObject)
		{
			base.ActiveAction(target);
			NsBuffTrigger.ApplyBuff(_buffGroupIndex, target, null);
		}
	}

    public override void ActiveAction(NsBaseObject owner, NsTriggerTartgetInfo collisionInfo)
	{					
		base.ActiveAction(owner, collisionInfo);
		
		if (collisionInfo.target is NsCharacterObject)
		{
		    switch (collisionInfo.status)
			{
			    case CollilsionState.OnEnter:
				    NsBuffTrigger.ApplyBuff(_buffGroupIndex, collisionInfo.target, null);
				    break;
			    case CollilsionState.OnLeave:
				    NsCharacterObject info = collisionInfo.target as NsCharacterObject;
				    NsBuffGroupScript buffGroup = NsSingletonManaged<NsScriptManager>.instance.GetBuffGroupScript(_buffGroupIndex);
				    int buffCount = buffGroup.buffList.Count;
				    for (int i = 0 ; i < buffCount ; ++i)
				    {
					    info.buffManager.RemoveBuff(_buffGroupIndex);
				    }
				break;
			}
		}		
	}
}
