/*
 * A base component for pooled scene objects. Awake resets type, team, id, position, rotation and
 * the trigger-zone list, then calls the InitializeOnAwake hook, and Unity's OnDestroy forwards to
 * the virtual Destroy hook. Most behaviour methods are empty virtuals for subclasses to fill in.
 * Rotation is either applied at once or stored as a target angle that the protected
 * UpdateRotationLerp eases toward each time a subclass calls it. The trigger-zone list records the
 * zones the object is in, and the base OnDead clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsBaseObject : MonoBehaviour, IPoolObject
{
    public const float RotationLerpTime = 0.2f;

    protected GameObjectType _gameObjectType;
    protected TeamType _teamType;
	protected int _gameID;
	private bool _isRotationLerp;
	private float _destAngle;
	private Vector3 _viewDir;
	protected List<NsTriggerZoneInfo> _triggerZoneList;
	protected bool _isStealthVision;
    protected uint _debugColliderId = uint.MaxValue;

	public List<NsTriggerZoneInfo> triggerZoneList{	get{return _triggerZoneList;}}
    public uint debugColliderId { get { return _debugColliderId; } }
    public GameObjectType gameObjectType { get { return _gameObjectType; } }
    public TeamType teamType { get { return _teamType; } }
	public int gameID { get { return _gameID; } }
    public Vector3 viewDir { get { return _viewDir; } }
    public Vector3 position { get { return transform.position; } }
    /// <summary>
    /// While a lerp is pending, this is the target facing built from viewDir, not the transform's
    /// current rotation; lerpingRotation gives the actual transform rotation.
    /// </summary>
    public Quaternion rotation { get { return GetRotation (); } }
    public Quaternion lerpingRotation { get { return GetLerpingRotation (); } }
	public bool isStealthVision { get { return _isStealthVision; } set { _isStealthVision = value; } }
    /// <summary>
    /// Comes from rotation, so during a lerp it is the target yaw, not the displayed one.
    /// </summary>
    public float angle { get { return rotation.eulerAngles.y; } }

	void Awake()
	{
		_gameObjectType = GameObjectType.None;
		_teamType = TeamType.None;
		_gameID = -1;
        // SetPosition is virtual, so a subclass override already runs here, before
        // InitializeOnAwake.
        SetPosition (Vector3.zero);
        SetRotation (0);
		_triggerZoneList = new List<NsTriggerZoneInfo> ();
		_isStealthVision = false;
		InitializeOnAwake ();
	}
	
	void OnDestroy()
	{
		Destroy();
	}

	public virtual void InitializeOnAwake()
	{
	}

	public virtual void Destroy()
	{
	}

    public virtual void Deactive()
    {
    }

    public virtual void ApplyBuff(int groupIndex, int buffIndex = -1)
    {
    }

    public virtual void RemoveBuff(int groupIndex, int buffIndex)
    {
    }

    public virtual void SetVisibleNode(string nodeName, bool visible)
    {
    }

    public virtual void OnDamage(NsBaseObject attacker, int damageIndex)
    {
    }

    public virtual void Remove()
    {
    }

	public virtual NsStealthType CheckStealthType()
	{
		return NsStealthType.Opaque;
	}

	public virtual void UpdateTransparency()
	{
	}

    public virtual void OnDead()
	{
		_triggerZoneList.Clear ();
	}

    #region Pos and Rot

    public virtual void SetPosition( Vector3 pos )
    {
        transform.position = pos;
    }

    public void SetRotation(float angle, bool isLerp = false)
    {
        float newAngle = NsMath.NormalizeAngle(angle);
        Quaternion quat = Quaternion.AngleAxis(newAngle, Vector3.up);
        SetRotation (quat, angle, isLerp);
    }

    public void SetRotation(Quaternion inRot, bool isLerp = false)
	{
        SetRotation (inRot, inRot.eulerAngles.y, isLerp);
	}

    /// <summary>
    /// With isLerp the transform is left untouched and only the destination is stored, but viewDir
    /// is set to the target direction at once in both cases.
    /// </summary>
    private void SetRotation(Quaternion inRot, float angle, bool isLerp)
    {
        _isRotationLerp = isLerp;
        _destAngle = angle;
        if (!isLerp)
        {
            transform.rotation = inRot;
        }
        _viewDir = inRot * Vector3.forward;
    }

	private Quaternion GetRotation()
	{
        if (_isRotationLerp)
        {
            return Quaternion.LookRotation(viewDir);
        }
		return transform.rotation;
    }

    private Quaternion GetLerpingRotation()
    {
        return transform.rotation;
    }

    protected void UpdateRotationLerp()
    {
        if (!_isRotationLerp)
        {
            return;
        }

        float startAngle = transform.rotation.eulerAngles.y;
        float endAngle = _destAngle;

        float subAngle = endAngle - startAngle;
        float lerpAngle = 0;
        // Takes the shorter way round. Example: start 350 and destination 10 give subAngle -340,
        // so endAngle becomes 370 and Lerp(350, 370, 0.2) gives 354, which is then normalized.
        if( 180 < Mathf.Abs(subAngle ))
        {
            if( 0 > subAngle )
            {
                endAngle += 360;
            }
            else
            {
                endAngle -= 360;
            }
            lerpAngle = Mathf.Lerp(startAngle, endAngle, RotationLerpTime);
        }
        else
        {
            lerpAngle = Mathf.Lerp(startAngle, endAngle, RotationLerpTime);
        }

        // Each call covers 20% of the remaining gap, so the angle approaches the target without
        // landing on it exactly, and this method never clears _isRotationLerp.
        lerpAngle = NsMath.NormalizeAngle(lerpAngle);
        
        transform.rotation = Quaternion.AngleAxis(lerpAngle, Vector3.up);
    }
    #endregion

	/// <summary>
	/// Characters and NPCs resolve to themselves via an as-cast, which yields null if the object is
	/// not an NsCharacterObject. Projectiles resolve to their owner. Any other type returns null.
	/// </summary>
	public static NsCharacterObject GetOwnerCharacter(NsBaseObject target)
	{
		switch (target.gameObjectType) 
		{
		case GameObjectType.Character:
		case GameObjectType.NPC		 :
			return target as NsCharacterObject;

		case GameObjectType.Projectile:
			NsProjectileObject projectile = target as NsProjectileObject;
			return projectile.owner;
		}

		return null;
	}

	public void SetTriggerZone(TriggerActionType type, int triggerID)
	{
		NsTriggerZoneInfo triggerInfo = new NsTriggerZoneInfo ();
		triggerInfo.Set (type, triggerID);
		// Existing ids are not checked, so the same trigger id can be added more than once.
		_triggerZoneList.Add (triggerInfo);
	}

	public void RemoveTriggerZone(int triggerID)
	{
		// Find returns only the first match, so one call removes one entry even if duplicates
		// exist.
		NsTriggerZoneInfo triggerInfo = _triggerZoneList.Find (trigger => 
		                                                       {
			return trigger.triggerID == triggerID;
		} 
		);
		if( null != triggerInfo )
		{
			_triggerZoneList.Remove( triggerInfo );
		}
	}

	public bool IsInStealthZone()
	{
		// True if at least one recorded zone has the Stealth action type, whatever its trigger id.
		NsTriggerZoneInfo triggerInfo = _triggerZoneList.Find (trigger => 
		                                                       {
			return TriggerActionType.Stealth == trigger.type;
		} 
		);

		return null != triggerInfo ? true : false;
	}

	public bool IsExistTriggerID(int triggerID)
	{
		NsTriggerZoneInfo triggerInfo = _triggerZoneList.Find (trigger => 
		                                                       {
			return triggerID == trigger.triggerID;
		} 
		);
		
		return null != triggerInfo ? true : false;
	}
}
