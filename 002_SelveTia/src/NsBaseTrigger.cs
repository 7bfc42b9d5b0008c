/*
 * Common state for a trigger: an id, a type, an ordered list of actions, activation and repeat
 * flags, an effect index, and the owner with its collider and team. InitScriptInfo copies the
 * repeat flag and effect from script data, SetOwner binds the owner, and StartTrigger launches the
 * effect. Subclasses override Update, ActiveTrigger and OnEvent to decide when the actions run.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsBaseTrigger
{
    protected uint _triggerID;
	protected TriggerType _triggerType;
	protected List<NsBaseTriggerAction> _actionList;
    protected bool _isActive;
    protected bool _isRepeat;
    protected TeamType _teamType;
    protected int _effect;
	
	private uint _colliderID;
    /// <summary>
    /// Held weakly so the trigger does not keep its owner alive; owner reads null if it was never
    /// set or the object has been collected.
    /// </summary>
    private System.WeakReference _owner;
	
	public NsBaseTrigger(uint id)
	{	
		_triggerID = id;
        // -1 means no effect, and StartTrigger launches an effect only after InitScriptInfo has
        // replaced this value.
        _effect = -1;
		_triggerType = TriggerType.None;
		_isActive = false;
		_actionList = new List<NsBaseTriggerAction>();
    }

    public uint triggerID
    {
        get { return _triggerID; }
    }

    public TriggerType triggerType
    {
        get { return _triggerType; }
    }

    public List<NsBaseTriggerAction> actionList
    {
        get { return _actionList; }
    }
	
	public bool isActive
	{
	    get { return _isActive; }
    }
	
    public bool isRepeat
    {
        get { return _isRepeat; }
    }

    public TeamType teamType
    {
        get { return _teamType; }
    }

    public int effect
    {
        get { return _effect; }
    }

	public uint colliderID
    {
        get { return _colliderID; }
    }

    public uint genPointID
    {
        get;
        set;
    }

    public NsBaseObject owner
    {
        get
        {
            if (null == _owner)
            {
                return null;
            }
            return _owner.Target as NsBaseObject;
        }
        set
        {
            _owner = new System.WeakReference(value);
        }
    }
				
	public virtual void InitScriptInfo(NsTriggerInfo info)
	{
        _isRepeat = info.isRepeat;
        _effect = info.effectIndex;
	}

    public virtual void SetOwner(uint colliderId, NsBaseObject triggerOwner, TeamType teamType)
    {
        _colliderID = colliderId;
        owner = triggerOwner;
        _teamType = teamType;        
    }
    
    public virtual void Update()
    {
		
	}

    public virtual void StartTrigger()
    {
        if (_effect != -1)
        {
            NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(_effect, owner, false);
        }
    }

    /// <summary>
    /// Only sets the flag; subclasses call this first, then run their actions and clear the flag
    /// when a repeat is due.
    /// </summary>
    public virtual void ActiveTrigger()
	{
        _isActive = true;
	}
	
	public void AddAction(NsBaseTriggerAction action)
	{
		_actionList.Add(action);
	}
	
	public void RemoveActionByIndex(int index)
	{
		_actionList.RemoveAt(index);
    }

    public virtual void OnEvent(NsBaseObject target, CollilsionState status)
    {

    }

    delegate void TriggerEventHandler(NsBaseObject target, CollilsionState status);
}
