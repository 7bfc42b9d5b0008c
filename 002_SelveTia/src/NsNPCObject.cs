/*
 * Represents a non-player character that drives an optional AI component found among its children.
 * It keeps an attack event manager that is reset on death, and it forces its own death a short
 * time after fever mode is on.
 */
using UnityEngine;

public class NsNPCObject : NsCharacterObject
{
    private FFAiManager _aimanager;
    private NsAttackEventManager _attackManager;
    /// <summary>
    /// Seconds left in fever mode before SetSystemDead. InitSetting resets it to 2.5, and Update
    /// counts it down only while _isFeverMode is true.
    /// </summary>
    private float _feverSuicideTime;

    public NsNPCObject()
    {
    }

    public FFAiManager aimanager
    {
        get
        {
            return _aimanager;
        }
    }

    public NsAttackEventManager attackManager
    {
        get
        {
            return _attackManager;
        }
    }

    public override void InitializeOnAwake()
    {
        base.InitializeOnAwake();

        _gameObjectType = GameObjectType.NPC;
        _attackManager = new NsAttackEventManager();
    }

    /// <summary>
    /// When found, the AI component is enabled and initialized with this NPC and the attack script
    /// index from its property.
    /// </summary>
    public void InitializeAi()
    {
        _aimanager = base.GetComponentInChildren<FFAiManager>();
        if (null != _aimanager)
        {
            _aimanager.enabled = true;
            _aimanager.Initialize( this, property.aiAttackScriptIndex );
        }
    }

    public override bool InitSetting(NsCharacterScript script, int initSlotID, string name = "", TeamType team = TeamType.None)
    {
        bool result = true;
        result = base.InitSetting(script, initSlotID, name, team);

        _feverSuicideTime = 2.5f;
        _isFeverMode = false;

        return result;
    }

    /// <summary>
    /// Passes the HP ratio and the squared distance, which avoids a square root. It needs
    /// InitializeAi to have found the AI manager.
    /// </summary>
    public SkillSlot SelectAiAttack(Vector3 enemyPosition)
    {
        NsStatus status = base.GetStatus((StatusType.HP));
        float nowHpRatio = status.GetCurrValueRatio();

        float sqrTargetDistance = (enemyPosition - base.position).sqrMagnitude;
        return _aimanager.SelectAttack(nowHpRatio, sqrTargetDistance);
    }

    public SkillSlot GetLastSelectedAiAttack()
    {
        return _aimanager.selectedSkill;
    }

    public override void OnDead()
    {
        base.OnDead();
        if (null != _aimanager)
        {
            _aimanager.enabled = false;
        }
        _attackManager.Reset();
    }

    public override void OnRespawn()
    {
        base.OnRespawn();
    }

    public void OnDeadAnimationEnd()
    {
    }

    public override void OnEndAnimation(SkillSlot slotIndex)
    {
        _skillManager.OnEndAnimation(slotIndex);
    }

    public override void OnDamage(NsBaseObject attacker, int damageIndex)
    {
        base.OnDamage(attacker, damageIndex);
    }

    public void SetTargetPlayer(NsCharacterObject charObj)
    {
        if (null != _aimanager)
        {
            _aimanager.SetTargetPlayer(charObj);
        }
    }

    public void SetEnableAi(bool isEnable)
    {
        if (null != _aimanager)
        {
            _aimanager.enabled = isEnable;
        }
    }

    protected override void Update()
    {
        base.Update();

        if(_isFeverMode)
        {
            _feverSuicideTime -= Time.deltaTime;
            // The IsDead check makes the forced death happen once, even though the timer keeps
            // running.
            if(_feverSuicideTime <= 0.0f && false == IsDead())
            {
                SetSystemDead();
            }
        }
    }

    public void SetSystemDead()
    {
        NsDeadStateInfo dieInfo;
        dieInfo.isDeadBySystem = true;
        dieInfo.isCrazyHit = true;

        _stateManager.ChangeState(GameObjectState.DEAD, dieInfo);
    }

	protected override float CalculationProjectileApproachTime(int groupIndex)
	{
		NsProjectileGroupScript     groupScript = NsSingletonManaged<NsScriptManager>.instance.GetProjectileGroupScript( groupIndex );
		NsProjectileInfo            projInfo    = groupScript.projectileList[ 0 ];
		NsProjectileScript          projScript  = NsSingletonManaged<NsScriptManager>.instance.GetProjectileScript( projInfo.id );
        NsCharacterObject targetChar = _aimanager.targetPlayer;
        if(null == targetChar)
        {
            return 0.0f;
        }

		// Only the group's first projectile is used; its offset is turned by the NPC's rotation to
		// find where it starts.
		Vector3 offsetPos  = position + rotation * projInfo.offsetPos;
		Vector3 targetPos  = targetChar.position;

        // Subtracts half the target's col_radius and half of colliderInfo0.x. For example, 10 -
        // 2*0.5 - 1*0.5 = 8.5, which at speed 17 gives 0.5 seconds.
        float distance = (targetPos - offsetPos).magnitude - (targetChar.property.col_radius * 0.5f) - (projScript.colliderInfo0.x * 0.5f);
		return (distance / projScript.speed);
	}
}
