/*
 * Runs a character's death. Enter notifies the owner, the trigger manager and the play scene, then
 * picks a path using the optional NsDeadStateInfo. The player's own character only plays the Die
 * clip, and Update ignores it from then on. Other characters are removed at once when the death
 * comes from the system; otherwise they are pushed by rigidbody force or spun by _rolling. Update
 * then waits for the spin time, rigidbody sleep or a 7-second cap, switches to a disappear phase
 * and removes the character 3 seconds later.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 캐릭터 사망 상태입니다.
/// </summary>
public sealed class NsCharacterDeadState : NsObjectBaseState<NsCharacterObject>
{
    /// <summary>
    /// Seconds the spin lasts before the disappear phase. Enter sets it to 1 only on the thrown
    /// path and leaves its value unchanged otherwise.
    /// </summary>
    private float _playTime;
    /// <summary>
    /// Seconds elapsed in the current phase; it is reset to 0 on entry and at each phase switch.
    /// </summary>
    private float _currentPlayTime;
    /// <summary>
    /// False while the body is spinning or settling, and true once the character is fading or
    /// sinking before removal.
    /// </summary>
    private bool _isDisappearProcess;
    private NsRollingCalculator _rolling = new NsRollingCalculator();

    public NsCharacterDeadState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// Static, so shared by every instance: the disappear phase lasts this many seconds before
    /// RemoveCharacter is called.
    /// </summary>
    private static float _playTimeDisappear = 3.0f;

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        NsLog.Log("dead character : {0}", _owner.name);
        _owner.OnDead();
        //트리거매니저 알림
        NsSingletonManaged<NsTriggerManager>.instance.OnDead(_owner);

        bool isDeadBySystem = false;
        bool isCrazyHit = false;

        // With no data, the death counts as neither system-driven nor a crazy hit.
        if (null != data)
        {
            NsDeadStateInfo deadInfo = (NsDeadStateInfo)data;
            isDeadBySystem = deadInfo.isDeadBySystem;
            isCrazyHit = deadInfo.isCrazyHit;
        }

        NsPlayScene playScene = NsSingletonBehaviour<NsSceneManager>.instance.curScene as NsPlayScene;
        playScene.OnCharacterDead(_owner, isDeadBySystem);

        if (_owner.isMycharacter)
        {
            _owner.aniManager.SetAnimation(AnimationIndex.Die, false);
        }
        else
        {
            _owner.aniManager.SetAnimation(AnimationIndex.Idle, false);

            //시스템에 의한 컨버팅이면 바로 삭제, 아니면 기타 처리
            if (isDeadBySystem)
            {
                NsSingletonManaged<NsClientObjectManager>.instance.RemoveCharacter(_owner);
            }
            else
            {
                if (_owner.HasRigidbody())
                {
                    Vector3 rigidbodyForce = isCrazyHit ?
                        NsSingletonManaged<NsPlayConstant>.instance.npcRagdollForceCrazy :
                        NsSingletonManaged<NsPlayConstant>.instance.npcRagdollForceRight;

                    // Scaling z by a value in [-1, 1] randomises the sideways push. For example, a
                    // base z of 4 with random -0.5 becomes -2, which flips its direction.
                    float random = Random.Range(-1.0f, 1.0f);
                    rigidbodyForce.z *= random;
                    _owner.EnableRigidBodyForce(rigidbodyForce);
                }
                else
                {
                    // Characters without a rigidbody spin around the up axis instead, and Update
                    // applies and stops this rotation.
                    _rolling.SetEnable(1800.0f, Vector3.up);

                    if (_owner.property.applyDamageForce)
                    {
                        // 포물선으로 던저진다.
                        Vector3 initialForceDir = -_owner.viewDir;
                        initialForceDir.z = Random.Range(-1.0f, 1.0f);         // 앞/뒤 방향을 던진다.
                        initialForceDir.y = Random.Range(0.25f, 0.6f);    // 위치로 던지다 땅에 박히지 않도록 not Linear, 적당한 오차를 준다.
                        // Normalizing keeps only the direction, so the random y of 0.25 to 0.6
                        // sets the launch angle, not the strength.
                        initialForceDir.Normalize();
                        _owner.SetForceUniformDir(initialForceDir, 45.0f, 3.0f, 1.0f, 0.0f);
                        _playTime = 1.0f;
                    }
                }
            }
        }

        // Reset after every path so that Update starts the first phase from zero.
        _isDisappearProcess = false;
        _currentPlayTime = 0.0f;

        return true;
    }

    /// <summary>
    /// 상태를 빠져나갈 때 호출됩니다.
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// 업데이트 호출됩니다.
    /// </summary>
    public override void Update()
    {
        if (_owner.isMycharacter)   //나
        {
            return;
        }

        _currentPlayTime += Time.deltaTime;

        if (_isDisappearProcess)
        {
            if (_currentPlayTime >= _playTimeDisappear)
            {
                _owner.ClearRigidbodyGarbage();
                NsSingletonManaged<NsClientObjectManager>.instance.RemoveCharacter(_owner);                
            }
            else
            {
                if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality)
                {
                    Vector3 pos = _owner.position;
                    // Low quality has no dissolve, so the body sinks 3 units per second instead,
                    // which is 9 units over the full 3 seconds.
                    pos.y -= Time.deltaTime * 3.0f;
                    _owner.SetTeleportPosition(pos);
                }
            }
        }
        else
        {
            if (_rolling.isEnabled)
            {
                // Each frame, the rolling rotation is combined with the camera-facing base
                // rotation.
                _owner.SetRotation(NsDefine.RightToCameraYRotation * _rolling.Update());

                if (_currentPlayTime >= _playTime)
                {
                    _isDisappearProcess = true;
                    _currentPlayTime = 0.0f;
                    _rolling.Disable();
                }
            }
            else
            {
                // Without a spin, the state waits for the rigidbody to come to rest. The 7-second
                // cap still moves on to removal if the body never sleeps.
                if (_owner.IsRigidbodySleep() || _currentPlayTime >= 7.0f)
                {
                    if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality == false)
                    {
                        // The dissolve runs only on high quality and covers the 3-second disappear
                        // phase.
                        _owner.modelManager.SetDissolve(true);
                    }

                    _isDisappearProcess = true;
                    _currentPlayTime = 0.0f;
                    // The rigidbody is turned off before the disappear phase so that physics no
                    // longer moves the body while it fades or sinks.
                    _owner.DisableRigidbody();
                }
            }
        }
    }

    /// <summary>
    /// 태그 이벤트 시 호출됩니다.
    /// </summary>
    public override void OnTagEvent(NsTagEventInfo tagEvent)
    {
        // Only NPCs react to the end of the death clip.
        if (tagEvent.tagParameter == AnimationTag.aniEnd)
        {
            if (_owner.gameObjectType == GameObjectType.NPC)
            {
                NsNPCObject npc = _owner as NsNPCObject;
                npc.OnDeadAnimationEnd();
            }
        }
    }
}
