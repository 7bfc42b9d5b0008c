/*
 * Drives a character game object. InitializeOnAwake creates and wires its managers, and
 * InitSetting configures them from a character script, so InitializeOnAwake must run first. Each
 * frame, Update runs skills and animation, then gathers walking, knockback force and a parabolic
 * coroutine into one per-frame move vector, applied through a CharacterController or by direct
 * teleport. Status values are held as one NsSecurity-encrypted byte array per StatusType and are
 * decrypted and re-encrypted on every change, while move and run speeds are also cached as plain
 * floats. Fog of war, stealth buffs and stealth zones combine into a stealth type, which sets
 * alpha on the model, buffs, attached world objects and the billboard UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------------------------
/// @brief	캐릭터 GameObject
//-----------------------------------------------------------------------------
public class NsCharacterObject : NsBaseObject
{
    /// <summary>
    /// Duration in seconds passed to the model manager with _damageColor when OnDamage runs outside
    /// fever mode.
    /// </summary>
    private const float _maxDamageColorTime = 0.1f;
    
    /// <summary>
    /// Collects displacement from UpdateMove, UpdateForce and the uniform-force coroutine;
    /// UpdateFinalCharacterMove applies it and resets it to zero, so anything added after that
    /// point is applied in the next frame.
    /// </summary>
    Vector3 _currFrameMove = Vector3.zero;      // 프레임 단위로 수행할 이동값(속도X)
    /// <summary>
    /// Written only by SetGravity and read by UpdateGravity; it is a separate field from the public
    /// gravity auto-property.
    /// </summary>
    Vector3 _gravity = Vector3.zero;

    /// <summary>
    /// Passed to the model manager's SetColor together with _maxDamageColorTime when a hit lands
    /// outside fever mode.
    /// </summary>
    Color _damageColor = new Color(3.0f, 3.0f, 3.0f); // 충돌시 equalizer 색상

    /// <summary>
    /// When false, Update still ticks the skill manager but skips rotation, animation and the whole
    /// movement pipeline; SetEnableAllMotion flips it together with the animation speed.
    /// </summary>
    protected bool _isUpdateTransform = true;
    /// <summary>
    /// Per-character multiplier on deltaTime for animation and movement; the skill manager keeps
    /// using unscaled time.
    /// </summary>
    protected float _timeScale = 1.0f;
    
    //-----------------------------------------------------------------------------
    // Object
    //-----------------------------------------------------------------------------
    public NsCharacterObject() {}

    //-----------------------------------------------------------------------------
    // Get/Set
    //-----------------------------------------------------------------------------

    // 캐릭터 기본정보
    NsCharacterScript _property;
    /// <summary>
    /// Set from the script passed to InitSetting; TransformCharacter does not replace it, so after
    /// a transform it still refers to the first character's script, which SetForcePower and
    /// OnDamage read.
    /// </summary>
    public NsCharacterScript property
    {
        get{ return _property; }
    }

    // 애니메이션 매니저
    protected NsAnimationManager _aniManager;
    /// <summary>
    /// Built as a plain object over this GameObject on awake; InitSetting loads its animation data
    /// and registers the tag listeners.
    /// </summary>
    public NsAnimationManager aniManager
    {
        get{ return _aniManager; }
    }

    // 캐릭터 Behavior 상태 관리
    protected NsCharacterStateManager _stateManager;   // 캐릭터 상태 관리
    public NsCharacterStateManager stateManager
    {
        get{ return _stateManager; }
    }
    
    // 스킬 관리
    protected NsSkillManager _skillManager;
    /// <summary>
    /// Created and initialized on awake; InitSetting loads the script's skill set into it and
    /// TransformCharacter swaps in another set.
    /// </summary>
    public NsSkillManager skillManager
    {
        get{ return _skillManager; }
    }

    // 물리 상호작용 컨트롤러
    protected CharacterController _controller;

    // 컨트롤러가 없을 때 사용하는 충돌체
    CapsuleCollider _collider;
    
    // 충돌체 관리자
    protected NsAttackColliderManager _colliderManager;
    public NsAttackColliderManager colliderManager
    {
        get { return _colliderManager; }
    }

    // 투사체 이펙트 관리
    private NsProjectileManager _projectileManager;
    /// <summary>
    /// Created on awake with this object as owner; Deactive and Destroy forward to it.
    /// </summary>
    public NsProjectileManager projectileManager
    {
        get { return _projectileManager; }
    }
    
    // 모양 관리
    protected NsModelManager _modelManager;
    public NsModelManager modelManager
    {
        get { return _modelManager; }
    }

    // 버프 관리
    private NsBuffManager _buffManager;
    public NsBuffManager buffManager
    {
        // Added as a component on awake and bound to this object in InitSetting; OnDead empties it
        // of buffs.
        get { return _buffManager; }
    }

    // 조작 캐릭터
    public bool isMycharacter {
        // Set in InitSetting: true only when the object type is still Character at that point, in
        // which case this object is also stored as NsMyInfo's characterObject.
        get;
        set;
    }

    // 목표점 위치
    public Vector3 targetPos {
        // Destination used while _isTargetPos is set; UpdateMove re-aims _moveDir at it every
        // frame, so changing it redirects a move already underway.
        get; set;
    }

    bool _isTargetPos;
    /// <summary>
    /// Set by SetTargetPos and cleared only by CancelTargetPos; while it stays true, UpdateMove
    /// keeps adding movement toward targetPos.
    /// </summary>
    public bool isTargetPos {
        get { return _isTargetPos; }
    }

    bool _isMoveToDir;
    /// <summary>
    /// True after SetTargetDirMove receives a non-zero direction; CancelDirMove and InitSetting
    /// clear it.
    /// </summary>
    public bool isMoveToDir {
        get { return _isMoveToDir; }
    }

    // 중력 값
    public Vector3 gravity {
        get; set;
    }

    // 지면 체크 여부
    bool _isGrounded;
    /// <summary>
    /// Becomes true only after a CharacterController move that reports CollidedBelow, and every
    /// teleport sets it back to false, so an object moved without a controller stays ungrounded.
    /// </summary>
    public bool isGrounded {
        get { return _isGrounded; }
    }

    // 이동 가능상태
    public bool isMovable {
        // Gates UpdateMove only: while false, no target-position or direction movement is added,
        // but force and uniform-force movement still apply.
        get; set;
    }

    // 회전고정
    public bool isFixRotate {
        get; set;
    }

    // 이동 방향값 (광역탭)
    Vector3 _moveDir;
    /// <summary>
    /// Normalized when it comes from SetTargetPos or UpdateMove, but stored as given by
    /// SetTargetDirMove, so its length scales speed there; a direction of length 0.5 at walk speed
    /// 4 moves 2 units per second.
    /// </summary>
    public Vector3 moveDir{
        get { return _moveDir; }
    }

    // 이동방식 지정
    bool _isRun;
    /// <summary>
    /// Write-only; when true, CalcCurrentMoveDelta uses the cached run speed instead of the walk
    /// speed. SetTargetDirMove also sets it.
    /// </summary>
    public bool isRun {
        set { _isRun = value; }
    }

    // 안개에 가려진 상태
    bool _isHideOnFOW;
    /// <summary>
    /// Set by SetFogOfWarVisible to the inverse of the visibility passed in; while true,
    /// CheckStealthType returns Transparent whatever the stealth state.
    /// </summary>
    public bool isHideOnFOW {
        get{ return _isHideOnFOW; }
    }

    // 은신 상태
    bool _isStealthBuff;
    public bool isStealthBuff{
        // Write-only flag read by CheckStealthType; setting it does not call UpdateTransparency,
        // so alpha changes only once that method runs.
        set { _isStealthBuff = value; }
    }

    // 은신을 발각당했는지?
    bool _isExposedToPinkWard;
    /// <summary>
    /// Matters only for an enemy under a stealth buff: it turns Transparent into Translucence,
    /// unless the character is also inside a stealth zone without stealth vision.
    /// </summary>
    public bool isExposedToPinkWard
    {
        get { return _isExposedToPinkWard; }
        set { _isExposedToPinkWard = value; }
    }

    // 수집한 worldobject id리스트
    List<int> _collectedWorldObjectList;
    public List<int> collectedWorldObjectList
    {
        // Holds IDs, not objects; every use looks each ID up through NsClientObjectManager and
        // skips IDs that no longer resolve. SetCollectedWorldObject appends without checking for
        // duplicates, and RemoveCollectedWorldObject removes one occurrence per call.
        get { return _collectedWorldObjectList; }
    }

    // 강체효과 적용가능한 캐릭터인지?
    bool _hasRagdoll;
    /// <summary>
    /// True when InitSetting finds any CharacterJoint under the model; it decides whether
    /// EnableRigidBodyForce disables animation or enables the single box collider.
    /// </summary>
    public bool hasRagdoll
    {
        get { return _hasRagdoll; }
    }

    protected bool _isFeverMode;
    /// <summary>
    /// While true, OnDamage skips the color flash, and OnEndAnimation calls the scene's fast move
    /// instead of returning to IDLE.
    /// </summary>
    public bool isFeverMode
    {
        get { return _isFeverMode; }
        set { _isFeverMode = value; }
    }
    
    /// <summary>
    /// Filled by InitSetting from every NsXWeaponTrail under the whole object; SetEnableWeaponTrail
    /// reads its Length directly, so it needs InitSetting to have run.
    /// </summary>
    NsXWeaponTrail[] _trailList;
    
    //-----------------------------------------------------------------------------
    /// @brief	초기화
    //-----------------------------------------------------------------------------
    public override void InitializeOnAwake()
    {
        // Runs once per component, before InitSetting, and creates every manager and the status
        // storage that the later setup relies on.
        base.InitializeOnAwake();

        _gameObjectType = GameObjectType.Character;

        // Both the controller and the capsule are looked up; the rest of the class uses the
        // controller when one exists and falls back to the capsule otherwise.
        _controller = GetComponentInChildren<CharacterController>();
        _collider = GetComponentInChildren<CapsuleCollider>();
        
        // These four managers are added as components on this object, while the skill, animation
        // and projectile managers below are plain objects that receive this object or its
        // GameObject.
        _colliderManager = gameObject.AddComponent<NsAttackColliderManager>();
        _stateManager = gameObject.AddComponent<NsCharacterStateManager>();
        _modelManager = gameObject.AddComponent<NsModelManager>();
        _buffManager = gameObject.AddComponent<NsBuffManager>();
        
        _skillManager = new NsSkillManager( this );
        _skillManager.Initialize();
        
        _aniManager = new NsAnimationManager( gameObject );

        _projectileManager = new NsProjectileManager( this );

        // One encrypted slot per StatusType value below MaxType, each starting as a new NsStatus;
        // every status accessor indexes this array by the enum's integer value, which is why each
        // of them rejects MaxType.
        _statusEncrypted = new byte[(int)StatusType.MaxType][];
        for (int i = 0; i < (int)StatusType.MaxType; i++)
        {
            _statusEncrypted[i] = NsSecurity.EncryptDESMemory(new NsStatus());
        }
        // Created once here and re-initialized by each SetForceUniformDir call.
        _forceUniform = new NsParabolicMotionCalculator();
        _collectedWorldObjectList = new List<int>();
        _uniformForceCoroutine = null;
        
        _circleShadow = null;
    }

    /// <summary>
    /// A null shadow leaves the current one untouched; a non-null one is stored and activated,
    /// after which teleports move it and OnDead hides it.
    /// </summary>
    public void SetCircleShadow(GameObject shadow)
    {
        if( null == shadow )
        {
            return;
        }
        
        _circleShadow = shadow;
        _circleShadow.SetActive(true);
    }

    //-----------------------------------------------------------------------------
    /// @brief	강체효과 설정
    //-----------------------------------------------------------------------------
    public void EnableRigidBodyForce( Vector3 force )
    {
        // Ragdoll characters give their bones to physics by disabling animation; others enable the
        // box collider that InitSetting added in a disabled state.
        if( _hasRagdoll )
        {
            _aniManager.SetEnable( false );
        }
        else
        {
            _oneRigidbodyCollider.enabled = true;
        }

        // The movement collider, controller or capsule, is disabled while the bodies simulate;
        // SetCollider is what enables it again.
        if( null != _controller )
        {
            _controller.enabled = false;
        }
        else
        {
            _collider.enabled = false;
        }

        // The reverse of DisableRigidbody and of InitSetting's setup: every body becomes
        // non-kinematic and detects collisions.
        for( int i = 0; i < _rigidBodyList.Length; i++ )
        {
            _rigidBodyList[i].isKinematic = false;
            _rigidBodyList[i].detectCollisions = true;
        }
        
        // Only the first body in the list receives the force.
        if( _rigidBodyList.Length > 0 )
        {
            _rigidBodyList[0].AddForce( force );
        }
    }

    public bool HasRigidbody()
    {
        // True when InitSetting found at least one rigidbody under the model or, failing that,
        // anywhere under the object.
        return _rigidBodyList.Length > 0;
    }

    public bool IsRigidbodySleep()
    {
        // A null or empty list reports as sleeping; otherwise only the first body's sleep state is
        // checked.
        if( null == _rigidBodyList ||
            _rigidBodyList.Length == 0 )
        {
            return true;
        }
        return _rigidBodyList[0].IsSleeping();
    }

    public void DisableRigidbody()
    {
        // Returns every body to kinematic with collisions off, but restores neither pose,
        // velocity, animation nor colliders; ClearRigidbodyGarbage restores the pose.
        for( int i = 0; i < _rigidBodyList.Length; i++ )
        {
            _rigidBodyList[i].isKinematic = true;
            _rigidBodyList[i].detectCollisions = false;
        }
    }

    public void ClearRigidbodyGarbage()
    {
        // Restores each body to the local rotation and position recorded in InitSetting and zeroes
        // its velocities; the three arrays share indices because InitSetting builds them together.
        if( null == _rigidBodyList ||
            null == _rigidbodyDefaultRotations ||
            null == _rigidbodyDefaultPositions )
        {
            return;
        }
        
        for( int i = 0; i < _rigidBodyList.Length; i++ )
        {
            _rigidBodyList[i].gameObject.transform.localRotation = _rigidbodyDefaultRotations[ i ];
            _rigidBodyList[i].gameObject.transform.localPosition = _rigidbodyDefaultPositions[ i ];
            _rigidBodyList[i].velocity = new Vector3(0f, 0f, 0f);
            _rigidBodyList[i].angularVelocity = new Vector3(0f, 0f, 0f);
        }
    }

    public Vector3 GetRigidbodyPosition()
    {
        // World position of the first body, or Vector3.zero when the list is empty.
        return _rigidBodyList.Length > 0? _rigidBodyList[0].position : Vector3.zero;
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	객체가 사라진다.
    //-----------------------------------------------------------------------------
    public override void Destroy()
    {
        // Releases the debug collider and the three plain-object managers; the component managers
        // added on awake are not handled here.
        NsDebugInfoManager.instance.RemoveDebugCollider( _debugColliderId );

		_aniManager.Destroy();
        _skillManager.Destroy();
        _projectileManager.Destroy();
    }

    //-----------------------------------------------------------------------------
    /// @brief	객체가 비활성화된다.
    //-----------------------------------------------------------------------------
    public override void Deactive()
    {
        // Hides this character's billboard and then deactivates each manager; the collider manager
        // is null-checked before its call.
        NsBillboardUIManager.instance.SetEnable( gameObjectType, gameID, false );
        _projectileManager.Deactive();
        
		_aniManager.Deactive();
        _skillManager.Deactive();
        _buffManager.Deactive();
        _modelManager.Deactive();
        _stateManager.Deactive();
        if( null != _colliderManager )
        {
            _colliderManager.Deactive();
        }
        // Stopping the coroutine and clearing its handle here means OnDamage and
        // SetForceUniformDir find no arc running after deactivation.
        NsCoroutine.KillCoroutine(_uniformForceCoroutine);
        _uniformForceCoroutine = null;
        // For a character without joints, InitSetting finds or adds the box collider again on its
        // next setup.
        _oneRigidbodyCollider = null;
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	캐릭터 생성 초기셋팅
	/// @call	Initialize
    //-----------------------------------------------------------------------------
    public virtual bool InitSetting(NsCharacterScript script, int initSlotID, string name = "", TeamType team = TeamType.None)
    {
        // Returns false at the first failing step (model child, model manager, animation, skill
        // set or buff manager) and skips every step after it, including status, collider,
        // rigidbody and trail setup.
        _property = script;
        _gameID = initSlotID;

        // An empty name, which is the default, names the GameObject after its game ID, so ID 12
        // becomes "12".
        if( 0 == name.Length )
        {
            this.gameObject.name = gameID.ToString();
        }
        else
        {
            this.gameObject.name = name;
        }

        targetPos = Vector3.zero;
        _moveDir = Vector3.zero;

        isMovable = false;
        isFixRotate = false;

        _isMoveToDir = false;
        _teamType = team;
        // Resistance from the script; UpdateForce uses it to build the opposing push that slows
        // knockback.
        _forceRegist = script.forceRegist;
        _isHideOnFOW = false;
        _isStealthBuff = false;
        _isStealthVision = false;
        _isExposedToPinkWard = false;

        _isFeverMode = false;
        _isUpdateTransform = true;
        _timeScale = 1.0f;
        _uniformForceCoroutine = null;
        ClearCollectedWorldObject();

        // 조작캐릭터 Object이다.
        isMycharacter = false;
        // NsMyInfo's characterObject is what CheckStealthType reads to tell allies from enemies.
        if( GameObjectType.Character == _gameObjectType )
        {
            NsMyInfo.instance.characterObject = this;
            isMycharacter = true;
            NsLog.Log("CreateCharacter - 내 캐릭터 셋팅 id:{0}", gameID);
        }

        // find child
        Transform objTransform = this.transform.FindChild(script.objectName);
        // The model is looked up as a child named after script.objectName; without it, setup stops
        // here with false.
        if( null == objTransform )
        {
            NsLog.Error("Cannot find model. objectName: {0}", script.objectName);
			return false;
        }

        // model manager init
        if( false == _modelManager.InitSetting(this, objTransform.gameObject, _property.prefabName) )
        {
            return false;
        }
        
        // animation init
        NsAnimationScript aniScript = NsScriptManager.instance.GetAnimationScript( _property.objectName.GetHashCode() );
        if( false == _aniManager.InitSetting(aniScript, objTransform.gameObject) )
        {
            return false;
        }
        // Effect and state-manager listeners are always registered, but OnAnimationTag is skipped
        // in tool mode, so weapon trails and attack timings are not driven by tags there.
        _aniManager.RegisterListener( NsEffectEventHandler.OnTagEvent );
        _aniManager.RegisterListener( _stateManager.OnTagEvent );
        if( false == NsMainScript.instance._isTool )
        {
            _aniManager.RegisterListener( OnAnimationTag );
        }
        _aniManager.SetEnable(true);
        
        // skill manager init
        if( false == _skillManager.InitSetting(_property.skillSet) )
        {
            return false;
        }
        
        // buff manager init
        if( false == _buffManager.InitSetting(this) )
        {
            return false;
        }

        // attack collider manager init
        if( null != _colliderManager )
        {
            _colliderManager.Initialize(this);
            _colliderManager.RegisterEnterListener( OnAttackCollisionEvent );
        }

        // status
        SetStatus(script, false);

        // collider
        SetCollider(script);
        
        // ragdoll
        _hasRagdoll = false;
        // Before this, SetStatus loaded fresh values with isKeepCurrent false and SetCollider
        // sized the collider. Any CharacterJoint under the model marks a ragdoll, and projection
        // is enabled on each joint; without joints, the model gets one Rigidbody and one half-unit
        // BoxCollider, reusing them if present and leaving the collider disabled.
        CharacterJoint[] jointList = objTransform.gameObject.GetComponentsInChildren<CharacterJoint>();
        if ( 0 < jointList.Length )
        {
            _hasRagdoll = true;
            for (int i = 0; i < jointList.Length; i++)
            {
                jointList[i].enableProjection = true;
            }
        }
        else
        {
            // ragdoll없는 캐릭터 위한 리지드 밤체
            Rigidbody body = objTransform.gameObject.GetComponent<Rigidbody>();
            if (null == body)
            {
                body = objTransform.gameObject.AddComponent<Rigidbody>();
            }

            // Mass and drag are written even on a Rigidbody that already existed.
            body.mass = 10f;
            body.angularDrag = 0.5f;
            body.drag = 0.5f;
            
            _oneRigidbodyCollider = objTransform.gameObject.GetComponent<BoxCollider>();
            if( null == _oneRigidbodyCollider )
            {
                _oneRigidbodyCollider = objTransform.gameObject.AddComponent<BoxCollider>();
            }
            
            _oneRigidbodyCollider.enabled = false;
            _oneRigidbodyCollider.size = new Vector3( 0.5f, 0.5f, 0.5f );
        }

        // rigidbody setting
        _rigidBodyList = objTransform.gameObject.GetComponentsInChildren<Rigidbody>();
        // When the model itself has no rigidbodies, the search widens to the whole object; an
        // empty result leaves the rigidbody methods with nothing to move.
        if( _rigidBodyList.Length == 0 )
        {
            _rigidBodyList = gameObject.GetComponentsInChildren<Rigidbody>();
        }
        // Default local poses are recorded while every body is set kinematic with collisions off,
        // giving ClearRigidbodyGarbage the pose to return to.
        _rigidbodyDefaultRotations = new Quaternion[ _rigidBodyList.Length ];
        _rigidbodyDefaultPositions = new Vector3[ _rigidBodyList.Length ];
        for( int i = 0; i < _rigidBodyList.Length; i++ )
        {
            _rigidBodyList[i].isKinematic = true;
            _rigidBodyList[i].detectCollisions = false;
            _rigidbodyDefaultRotations[ i ] = _rigidBodyList[i].gameObject.transform.localRotation;
            _rigidbodyDefaultPositions[ i ] = _rigidBodyList[i].gameObject.transform.localPosition;
        }

        // weapon trail
        _trailList = gameObject.GetComponentsInChildren<NsXWeaponTrail>();
        // Trails are gathered from the whole object, not only the model, and each one is
        // initialized on every setup.
        for( int i = 0; i < _trailList.Length; i++ )
        {
            _trailList[i].Initialize();
        }
        
        return true;
    }

    //-----------------------------------------------------------------------------
    /// @brief	weapon trail를 활성화 또는 비활성화 합니다
    //-----------------------------------------------------------------------------
    public void SetEnableWeaponTrail( bool value )
    {
        // With no trails, the call returns early; trails are normally switched from animation tags
        // in OnAnimationTag.
        if( _trailList.Length == 0 )
        {
            return;
        }

        SetEnableWeaponTrailInternal( value );
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	weapon trail를 활성화 또는 비활성화 합니다
    //-----------------------------------------------------------------------------
    private void SetEnableWeaponTrailInternal( bool value )
    {
        // Play or Stop is applied to every trail together; no single trail can be switched on its
        // own.
        for( int i = 0; i < _trailList.Length; i++ )
        {
            if( value )
            {
                _trailList[i].Play();
            }
            else
            {
                _trailList[i].Stop();
            }
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	공격 충돌체 이벤트
    //-----------------------------------------------------------------------------
    void OnAttackCollisionEvent(NsBaseObject attacker, NsBaseObject victim)
    {
        // Null participants are ignored. The casts require the current scene to be an NsPlayScene
        // and the victim an NsCharacterObject, and a player evade cancels the hit before anything
        // is recorded.
        if( null == attacker ||
            null == victim )
        {
            return;
        }

        var curScene = ((NsPlayScene) (NsSceneManager.instance.curScene));
        if (curScene.CheckPlayerEvade((NsCharacterObject) victim))
        {
            return;
        }

        // The hit is credited to the skill slot that is current at collision time, both in the
        // decision process and in the skill manager's OnHit.
        NsSkillSlot slot = _skillManager.currSlot;
        NsDecisionProcess.AddCollideInfo(attacker, victim, slot.script, false);

        _skillManager.OnHit( slot.slotIndex, victim );
    }

    //-----------------------------------------------------------------------------
    /// @brief	애니메이션 태그 이벤트
    //-----------------------------------------------------------------------------
    void OnAnimationTag(GameObject owner, NsTagEventInfo eventInfo)
    {
        // Trail tags switch every trail on or off, and TimingEasyBegin registers one attack timing
        // with the play scene; other tags fall through with no effect.
        switch( eventInfo.tagParameter )
        {
        case AnimationTag.XweaponTrail_start:
            SetEnableWeaponTrail(true);
            break;
        
        case AnimationTag.XweaponTrail_end:
            SetEnableWeaponTrail(false);
            break;
            
        case AnimationTag.TimingEasyBegin:
            // 판정이 시작될 시간부터, attack 타이밍 계산
            NsAnimationTrack currTrack = _aniManager.trackAniManager.currTrack;
            var tagEventList = currTrack.aniInfo.tagEventList;    // 그때의 키프레임데이터 얻어옴
            bool isProjectile = false;
            float approachTime = 0f;
            float adventTime = 0f;
            float startTime = 0f;
            int cnt = 0;
            ActionAfterTiming actionWhenOneTiming = ActionAfterTiming.Attack;
            ActionAfterTiming actionWhenTwoOver = ActionAfterTiming.Evade;
            // Only the first qualifying attack tag, in list order, sets the timing values; later
            // ones just raise cnt. Example: TimingEasyBegin at 0.4 with attack tags at 0.7 and 1.1
            // gives cnt 2, startTime and adventTime 0.4, and approachTime 0.7.
            for ( int i = 0; i < tagEventList.Count; ++i )
            {
                if( eventInfo.time <= tagEventList[ i ].time &&
                    NsAnimationDefine.IsAttackTag( tagEventList[ i ].tagParameter ) )
                {
                    if( cnt == 0 )
                    {
                        // 첫번째 시점 정보로 이펙트 띄우기 계산
                        if( tagEventList[ i ].tagParameter == AnimationTag.shot )
                        {
                            isProjectile = true;
                            approachTime = CalculationProjectileApproachTime(tagEventList[ i ].intParameter);       // 투사체 도달 시간: 발사후 도착까지 걸리는 시간(0~)
                            // Example: a projectile approach time of 0.5 seconds gives an advent
                            // time of 0.3 seconds.
                            adventTime = approachTime * 0.6f;   // 판정 시점은 투사체 도달 시간보다 좀 더 빠르게함
                            startTime = eventInfo.time;     // tag가 시작되는 시점
                            actionWhenOneTiming = ActionAfterTiming.Defense;
                        }
                        else
                        {
                            // For melee tags, the approach value is the attack tag's own time in
                            // the clip rather than a duration, and the advent time is the
                            // TimingEasyBegin time.
                            approachTime = tagEventList[ i ].time;
                            startTime = eventInfo.time;     // attack 시작타이밍
                            adventTime = eventInfo.time;  // TimingEasyBegin 태그가 있는 시점,

                            if( tagEventList[ i ].tagParameter == AnimationTag.attack_defendonly )
                            {
                                actionWhenOneTiming = ActionAfterTiming.Defense;
                                actionWhenTwoOver = ActionAfterTiming.Defense;
                            }
                            else
                            {
                                actionWhenOneTiming = ActionAfterTiming.Attack;
                            }
                        }
                    }
                    
                    cnt++;
                }
            }
            // With no attack tag at or after TimingEasyBegin, no timing is registered.
            if( 0 >= cnt )
            {
                return;
            }

            // One attack uses the first tag's action; two or more use actionWhenTwoOver, which
            // stays Evade unless the first tag was attack_defendonly.
            ActionAfterTiming actionWhenTiming = ( cnt > 1 )? actionWhenTwoOver : actionWhenOneTiming;

            var curPlayScene = (NsPlayScene)NsSceneManager.instance.curScene;
            curPlayScene.AddAttackTiming( startTime,    // tag가 시작되는 시점
                adventTime,
                approachTime,
                actionWhenTiming, 
                isProjectile );
            break;
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	투사체가 몇초뒤에 도달하는지 계산(발사후 도착까지 걸리는 시간, 0~) 
    //-----------------------------------------------------------------------------
	protected virtual float CalculationProjectileApproachTime( int groupIndex )
    {
        // Zero here, which makes approach and advent time both zero for shot tags; an override can
        // return the flight time for the given group index.
        return 0f;
    }

    public void SetEnableAllMotion( bool enable )
    {
        // Repeated calls with the same value do nothing. Disabling sets animation speed to zero
        // and makes Update skip all movement; enabling sets the speed to 1.0 whatever _timeScale
        // holds.
        if( _isUpdateTransform == enable )
        {
            return;
        }
        
        _isUpdateTransform = enable;
        _aniManager.SetAnimationSpeed( ( enable )? 1.0f : 0f );
    }

    public void SetPrivateTimeScale( float timeScale )
    {
        // Scales this character's animation and movement together; the skill manager keeps running
        // on unscaled deltaTime.
        _timeScale = timeScale;
        _aniManager.SetAnimationSpeed(timeScale);
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	프레임 업데이트
    //-----------------------------------------------------------------------------
    protected virtual void Update()
    {
        // Skills tick every frame with unscaled time, even while motion is disabled.
        _skillManager.Update( Time.deltaTime );
        if( false == _isUpdateTransform )
        {
            return;
        }

        // Order matters: rotation, then animation, then walking and force are gathered and applied
        // as one move, and the post step reads the grounded state that move produced.
        UpdateRotationLerp();
        _aniManager.Update( Time.deltaTime * _timeScale );

        PreUpdatePhysxCharacterMove( Time.deltaTime * _timeScale );
        UpdateFinalCharacterMove();
        PostUpdatePhysxCharacterMove();
    }

    private void FixedUpdate()
    {
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	목표점 설정 - 이동한다.
    //-----------------------------------------------------------------------------
    public void SetTargetPos( Vector3 pos, bool isVirtualServer = false )
    {
        // The direction is computed right away, so moveDir is valid before the next Update. In
        // online play it is flattened to the horizontal plane, and a target at the current
        // position normalizes to zero, which adds no movement.
        _isTargetPos = true;
        targetPos = pos;

        Vector3 dir = targetPos - position;
        if( NsMainScript.instance._isOnline )
        {
            dir.y = 0; // 높이는 무시
        }
        dir.Normalize();
        _moveDir = dir;
    }

    //-----------------------------------------------------------------------------
    /// @brief	방향벡터 설정
    //-----------------------------------------------------------------------------
    public void SetTargetDirMove( Vector3 dir, bool isRun )
    {
        // A zero vector, within float.Epsilon as NsMath compares it, turns direction movement off;
        // any other vector turns it on and is stored as given.
        _isMoveToDir = false == NsMath.Approximately( dir, Vector3.zero, float.Epsilon );
        _moveDir = dir;
        _isRun = isRun;
    }

    public void CancelDirMove()
    {
        // _moveDir keeps its value; only the flag stops UpdateMove from adding direction movement.
        _isMoveToDir = false;
    }

    //-----------------------------------------------------------------------------
    /// @brief	목표점 설정 - 클리어
    //-----------------------------------------------------------------------------
    public void CancelTargetPos( bool isVirtualServer = false )
    {
        // targetPos and _moveDir keep their values.
        _isTargetPos = false;
    }

    //-----------------------------------------------------------------------------
    /// @brief	캐릭터 위치 변경
    //-----------------------------------------------------------------------------
    public override void SetPosition( Vector3 pos )
    {
        // Routed through the teleport so the shadow follows and the grounded flag is reset.
        SetTeleportPosition( pos );
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	캐릭터 순간이동
    //-----------------------------------------------------------------------------
    public void SetTeleportPosition( Vector3 pos )
    {
        // Writes transform.position directly, with no controller collision. Clearing grounded
        // makes the next controller move check the ground again.
        transform.position = pos;
        _isGrounded = false;
        
        if( null != _circleShadow )
        {
            // The shadow follows horizontally but is pinned at a height of 0.03.
            _circleShadow.transform.position = pos;
            NsTransformUtil.SetPositionY( _circleShadow.transform, 0.03f );
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	캐릭터 collider의 center의 y값 도출
    //-----------------------------------------------------------------------------
    private float CalcColliderCenterHeight( float capsuleHeight )
    {
        // Half the height puts the capsule's bottom at the object's origin; height 2 gives a
        // center y of 1.
        return capsuleHeight * 0.5f; // 지면을 기준으로, 캐릭터의 충돌체 위치 설정
    }

    //-----------------------------------------------------------------------------
    /// @brief	캐릭터에 collider 설정
    //-----------------------------------------------------------------------------
    public void SetCollider(NsCharacterScript script)
    {
        // Configures the controller when one exists, otherwise the capsule, and enables whichever
        // one it sets.
        if( null != _controller )
        {
            _controller.radius = script.col_radius;
        	
		    // The height is raised to at least twice the radius: radius 0.5 with height 0.8
		    // becomes height 1.0, with center 0.5.
		    if( script.col_height < script.col_radius * 2 )
        	{
        	    _controller.height = script.col_radius * 2;
        	}
		    else
		    {
		        _controller.height = script.col_height;
		    }
            
            _controller.center = new Vector3(0.0f, CalcColliderCenterHeight(_controller.height), 0.0f);
            
            // The slope limit is fixed at 45 degrees, and the step offset is a tenth of the
            // height, such as 0.18 for height 1.8.
            _controller.slopeLimit = 45.0f; // 등판
            _controller.stepOffset = _controller.height * 0.1f; // 계단
            _controller.enabled = true;
        }
        else
        {
            _collider.radius = script.col_radius;
			if( script.col_height < script.col_radius * 2 )
			{
			    _collider.height = script.col_radius * 2;
			}
			else
			{
			    _collider.height = script.col_height;
			}
            _collider.center = new Vector3(0.0f, CalcColliderCenterHeight(_collider.height), 0.0f);
            _collider.enabled = true;
        }
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	HP설정
	/// @call	체력, 소울 setting
    //-----------------------------------------------------------------------------
    public void SetHP( float hp )
    {
        // An HP exactly equal to the stored value returns without re-encrypting; any other value
        // goes through SetStatusValue.
        float prevHP = GetStatusValue( StatusType.HP );
        if( prevHP == hp )
        {
            return;
        }

        SetStatusValue( StatusType.HP, hp );
    }

    public void AddHP( float value )
    {
        // Reads the current HP and writes the sum through SetStatusValue, so the result is
        // whatever ChangeValue stores.
        float prevHP = GetStatusValue( StatusType.HP );
        SetStatusValue( StatusType.HP, prevHP + value );
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	이동.
	/// @brief	대각선 이동이여도 직선방향과 비슷한 속도로 이동하도록
    //-----------------------------------------------------------------------------
    void UpdateMove( float deltaTime )
    {
        // Target movement re-aims _moveDir at targetPos each frame before adding its step;
        // direction movement adds a step along _moveDir as it currently stands.
        if( false == isMovable )
        {
            return;
        }

        if( _isTargetPos )
        {
            Vector3 dir = targetPos - position;
            if( NsMainScript.instance._isOnline )
            {
                dir.y = 0; // 높이는 무시
            }
            dir.Normalize();
            _moveDir = dir;
            
            _currFrameMove += CalcCurrentMoveDelta( deltaTime );
        }
        
        if( _isMoveToDir )
        {
            _currFrameMove += CalcCurrentMoveDelta( deltaTime );
        }
    }

    Vector3 CalcCurrentMoveDelta( float deltaTime )
    {
        // Example: walk speed 3, deltaTime 0.02 and a unit direction give 0.06 units this frame;
        // with _isRun, the cached run speed takes the place of 3.
        float moveSpeed = (_isRun)? _statusRunSpeed : _statusMoveSpeed; 
        return _moveDir * deltaTime * moveSpeed;
    }

    private void PreUpdatePhysxCharacterMove( float deltaTime )
    {
        // Walking first, then force; both add into _currFrameMove before anything moves.
        UpdateMove( deltaTime );
        UpdateForce( deltaTime );
    }

    private void UpdatePhysxCharacterMove()
    {
        // Grounded is checked again only when the character is airborne or the move has a vertical
        // part; a flat move while grounded keeps it true without reading CollidedBelow.
        CollisionFlags flags = _controller.Move( _currFrameMove );
        if( false == _isGrounded || false == Mathf.Approximately( _currFrameMove.y, 0.0f ) )
        {
            _isGrounded = ( 0 == ( flags & CollisionFlags.CollidedBelow ) ) ? false : true;
        }
    }

    private void UpdateFinalCharacterMove()
    {
        // A near-zero move skips both the move and the reset, so that tiny amount stays in
        // _currFrameMove. Without a controller, the move is applied as a teleport, with no
        // collision and grounded cleared.
        if( NsMath.Approximately( _currFrameMove, Vector3.zero, float.Epsilon ) )
        {
            return;
        }
        
        if( null != _controller )
        {
            UpdatePhysxCharacterMove();
        }
        else
        {
            SetTeleportPosition( position + _currFrameMove );
        }
        
        // Clearing here makes each frame start with an empty move.
        _currFrameMove.Set( 0, 0, 0 );
    }
    
    private void PostUpdatePhysxCharacterMove()
    {
        // Runs after the move, so PostUpdateForce sees this frame's grounded state.
        PostUpdateForce();
    }

    //---------------------------------------------------
    // 부딪혀서 밀리고 있는가?
    //---------------------------------------------------
    bool _isCalcForce;
    /// <summary>
    /// _forceAccumTime is the clock for the vertical arc in UpdateForce, advanced at 1.5 times
    /// deltaTime. _forcePower is the push per second on x and z and the arc strength on y.
    /// _forceDir is the direction the growing resistance opposes, and _forceRegistAccum is that
    /// resistance summed over frames.
    /// </summary>
    float _forceAccumTime;
    Vector3 _forcePower;
    Vector3 _forceDir;
    Vector3 _forceRegistAccum; // 저항 계수에 의해 누적된 이동값
    /// <summary>
    /// Resistance per second taken from the character script; it is also subtracted from
    /// NsDefine.ForceGravity.y for the vertical arc.
    /// </summary>
    public float _forceRegist;

    //-----------------------------------------------------------------------------
    /// @brief	force를 적용한다.
    //-----------------------------------------------------------------------------
    public void SetForceAngle(float degree, float power, Vector3 occurPoint, bool isReverse)
    {
        // Zero power is ignored. Every call restarts the push from zero time and zero resistance.
        if (power == 0)
        {
            return;
        }

        _isCalcForce = true;

        _forceAccumTime = 0.0f;
        _forceRegistAccum.Set(0, 0, 0);

        _forceDir = position - occurPoint;
        _forceDir.Normalize();
        // The push points from occurPoint toward this character in the horizontal plane before it
        // is tilted.
        _forceDir.y = 0.0f; // 평면상의 각도정보

        // The tilt turns the push toward up around the horizontal axis perpendicular to it: a push
        // along +x with 90 degrees points straight up, and with 45 degrees half away and half up.
        Vector3 axis = Vector3.Cross(_forceDir, Vector3.up);
        Quaternion rot = Quaternion.AngleAxis(degree, axis);
        _forceDir = rot * _forceDir;

        _forcePower = _forceDir * power;

        // Reverse flips both direction and power, so the push goes toward occurPoint instead.
        if (isReverse)
        {
            _forceDir = -_forceDir;
            _forcePower = -_forcePower;
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	설정받은 forcepower를 반영한 forcedir인지 확인, 
    //-----------------------------------------------------------------------------
    public void SetForcePower( float powerY, float powerZ, Vector3 occurPoint, bool isReverse )
    {
        // Ignored when the character script turns damage force off, or when both powers are zero.
        if( !_property.applyDamageForce )
        {
            return;   
        }

        if (powerY == 0 && powerZ == 0)
        {
            return;
        }

        _isCalcForce = true;
        _forceAccumTime = 0.0f;
        _forceRegistAccum.Set(0, 0, 0);

        // 1. 적에서 피격자의 방향 구하기 ( 피격자가 보는 방향 )
        _forceDir = position - occurPoint;
        _forceDir.Normalize();
        _forceDir.y = 0;
        
        // powerY is up and powerZ is forward, in a frame facing from occurPoint toward this
        // character: powerY 5 and powerZ 3 push 3 per second away and use 5 as the arc strength.
        _forcePower.Set(0, powerY, powerZ); // 우측방향 / Y축 / Z축
        
        // 3. 회전축을 피격자가 보는 앞 방향으로 회전
        Quaternion rot = Quaternion.LookRotation(_forceDir); 
        _forcePower = rot * _forcePower;

        // Unlike SetForceAngle, this direction includes the vertical part, so the resistance also
        // grows vertically, though only its x and z are ever added to the move.
        _forceDir = Vector3.Normalize(_forcePower);

        if (isReverse)
        {

            _forceDir = -_forceDir;
            _forcePower = -_forcePower;
        }
    }

    /// <summary>
    /// Re-initialized by each SetForceUniformDir call and stepped by UpdateForceUniform.
    /// </summary>
    NsParabolicMotionCalculator _forceUniform;

    public void SetForceUniform(Vector3 occurPoint, float distance, float maxY, float time, float accel)
    {
        // Builds a normalized flat direction from occurPoint and the current position with
        // NsMath.DirectionIngnoreY, then delegates to SetForceUniformDir.
        var pos = this.position;

        var dir = NsMath.DirectionIngnoreY(occurPoint, pos).normalized;

        SetForceUniformDir(dir, distance, maxY, time, accel);
    }

    public void SetForceUniformDir(Vector3 dir, float distance, float maxY, float time, float accel)
    {
        // A zero time is ignored. Example: from (0,0,0) with dir +z, distance 4, maxY 2 and time
        // 1, the end point is (0,0,4), the peak height is 2, and 0.5 is passed as the time.
        if (time == 0)
        {
            return;
        }

        var pos = this.position;

        var dir2 = pos + dir * distance;

        // A running arc is killed first, so only one uniform-force coroutine feeds the move at a
        // time.
        if (null != _uniformForceCoroutine)
        {
            NsCoroutine.KillCoroutine(_uniformForceCoroutine);
            _uniformForceCoroutine = null;
        }

        _forceUniform.Initialize(pos, dir2, dir2.y + maxY, time*0.5f, accel, true);

        _uniformForceCoroutine = NsCoroutine.RunCoroutine( UpdateForceUniform() );
    }

    IEnumerator<float> UpdateForceUniform()
    {
        // Each step advances the calculator by unscaled deltaTime and adds the delta it returns
        // for the current position into _currFrameMove. The loop ends after the step in which the
        // calculator reports its maximum time.
        while (true)
        {
            _forceUniform.Update(Time.deltaTime);

            _currFrameMove += _forceUniform.GetDeltaPosition(position);

            if (_forceUniform.isArrivalMaxTime)
            {
                break;
            }

            yield return 0.0f;
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	force를 적용중인가?
    //-----------------------------------------------------------------------------
    void UpdateForce(float deltaTime)
    {
        // Has no effect until SetForceAngle or SetForcePower starts a push; it ends itself below
        // or when OnDead clears the flag.
        if( false == _isCalcForce )
        {
            return;
        }

        // 밀림값 계산 및 저항값 적용
        float hemisphereSpeed = 1.5f; // 1차 포물선에서 2차 곡선으로 변경되는 과정의 높이 비율
        _forceAccumTime += ( deltaTime * hemisphereSpeed );

        Vector3 forceValue = _forcePower;
        forceValue.x *= deltaTime;
        forceValue.z *= deltaTime;

        // With no vertical power, there is no arc. Otherwise the arc value for the accumulated
        // time is scaled by the same 1.5-speed frame step.
        if( Mathf.Approximately( _forcePower.y, 0.0f ) )
        {
            forceValue.y = 0.0f;
        }
        else
        {
            forceValue.y = NsMath.CalcHemisphereMoveValue( forceValue.y, NsDefine.ForceGravity.y - _forceRegist, _forceAccumTime );
            forceValue.y *= ( deltaTime * hemisphereSpeed );
        }
        
        // Resistance builds against the push direction every frame, whether or not the character
        // is grounded.
        _forceRegistAccum += -_forceDir * ( _forceRegist * deltaTime );

        // 밀림이 끝났다면 멈추기
        if( forceValue.sqrMagnitude <= _forceRegistAccum.sqrMagnitude && _isGrounded )
        {
            // The push stops only when the character is grounded and the summed resistance is at
            // least as large as this frame's push; while airborne, it continues however large the
            // resistance has grown.
            _isCalcForce = false;
            return;
        }

        // 밀림값을 frameMove에 적용
        Vector3 forceRegist = _forceRegistAccum;
        forceRegist.y = 0;
        Vector3 calcCurrFrameMove = forceValue + forceRegist;
        // Each axis whose resistance exceeds the push is zeroed rather than reversed: push x 0.12
        // against resistance x -0.2 gives 0, not -0.08.
        calcCurrFrameMove.x = ( Mathf.Abs( forceValue.x ) < Mathf.Abs( forceRegist.x ) )? 0 : calcCurrFrameMove.x;
        calcCurrFrameMove.z = ( Mathf.Abs( forceValue.z ) < Mathf.Abs( forceRegist.z ) )? 0 : calcCurrFrameMove.z;
        // While a vertical arc is active, resistance is dropped and the raw force step is used as
        // is.
        if( false == Mathf.Approximately( forceValue.y, 0.0f ) )
        {
            calcCurrFrameMove = forceValue;
        }
        _currFrameMove += calcCurrFrameMove;
    }

    //-----------------------------------------------------------------------------
    /// @brief	force 적용 포스트 update
    //-----------------------------------------------------------------------------
    void PostUpdateForce()
    {
        // 지면에서는 겨우적용 종료
        if( _isCalcForce && _isGrounded )
        {
            // Landing during a push cancels its vertical part, so later frames slide horizontally;
            // UpdateGravity also needs this to be zero before it adds gravity.
            _forcePower.y = 0
                ;
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	중력 적용
    //-----------------------------------------------------------------------------
    void UpdateGravity( float deltaTime )
    {
        // Dead characters and characters in a vertical force arc get no gravity. Otherwise gravity
        // is scaled by deltaTime, so (0,-9.8,0) at 0.02 adds -0.196 to the frame move.
        if( stateManager.GetCurrStateType() == GameObjectState.DEAD )
        {
            return;
        }

        if( false == Mathf.Approximately( 0.0f, _forcePower.y ) )
        {
            return;
        }
        
        _currFrameMove += _gravity * deltaTime;
    }

    public void SetGravity( Vector3 value )
    {
        _gravity = value;
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	서버에 죽었다고 알린 후 호출
    //-----------------------------------------------------------------------------
    public override void OnDead()
    {
        // After the base handling: movement and force stop, all buffs are removed, collision with
        // other characters is switched off, the input state is reset for the scene, and a shadow,
        // if set, is hidden.
        base.OnDead();
        isMovable = false;
        _isCalcForce = false;
        _buffManager.RemoveAllBuff();
        SetEnableCharacterCollision(false);
        NsGameInputManager.instance.ResetCurrentScene();

        if( null != _circleShadow )
        {
            _circleShadow.SetActive( false );
        }
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	서버에 부활한다는 응답 후 호출
    //-----------------------------------------------------------------------------
    public virtual void OnRespawn()
    {
        isMovable = false;  // true는 Direct State에서 처리 (SetRespawn)
        
        // The model is reset, statuses return to their reset values with the speed caches
        // refreshed, collision is restored only with living characters, and stealth vision is
        // cleared before alpha is recomputed.
        modelManager.ResetModel();
        ResetStatus();
        
        SetEnableCharacterCollision(true);
        _isStealthVision = false;
        UpdateTransparency();
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	스킬 애니메이션이 끝났을 때 호출
    //-----------------------------------------------------------------------------
    public virtual void OnEndAnimation(SkillSlot slotIndex)
    {
        // The skill manager finishes the slot first, then the state change follows fever mode.
        _skillManager.OnEndAnimation( slotIndex );
        
        // 스킬 종료 후 상태변화
        if( _isFeverMode )
        {
            var curScene = ((NsPlayScene)(NsSceneManager.instance.curScene));
            curScene.SetPlayerFastMove();
        }
        else
        {
            _stateManager.ChangeState( GameObjectState.IDLE, null );
        }
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	현재 스킬슬롯 얻기
    //-----------------------------------------------------------------------------
    public NsSkillSlot GetCurrentSkillSlot()
    {
        return skillManager.currSlot;
    }

    //-----------------------------------------------------------------------------
    /// @brief	캐릭터 변신 
    //-----------------------------------------------------------------------------
    public void TransformCharacter( int charIndex, bool isRestore )
    {
        // 현재 에니메이션 저장
        AnimationIndex currAnimation = aniManager.GetCurrAniIndex();
        
        // The current animation index was captured before anything changes, so it can be resumed
        // on the new model if that model has the same animation. An unknown index logs and returns
        // with nothing changed.
        var character = NsScriptManager.instance.GetCharacterScript( charIndex );
        if( null == character )
        {
            NsLog.Error("Fail to find CharacterScript. index: {0}", charIndex);
            return;
        }
        
        // 현재 버프, 스킬, 발사체 이펙트 삭제 후 변신
        NsEffectManager.instance.RemoveAttachNodeEffect(gameID);
        // Effects attached to this ID are removed before the model changes; a null model after
        // ChangeModel stops the transform there.
        _modelManager.ChangeModel( character.prefabName );
        if( null == _modelManager.model )
        {
            return;
        }
        
        NsEffectManager.instance.TransformCharacter(_modelManager.model, gameID);
        // Attached world objects collected by this character are handed to the new model; IDs that
        // no longer resolve are skipped.
        for( int i = 0; i < _collectedWorldObjectList.Count; i++ )
        {
            NsWorldObject worldObj = NsClientObjectManager.instance.FindWorldObject( _collectedWorldObjectList[i] );
            if( null != worldObj &&
                worldObj.property.isAttach )
            {
                worldObj.TransformCharacter( this );
            }
        }

        // 애니매이션 셋팅
        NsAnimationScript aniScript = NsScriptManager.instance.GetAnimationScript( character.objectName.GetHashCode() );
        aniManager.ChangeModel( aniScript, _modelManager.model );
        if( aniManager.IsExist( currAnimation ) )
        {
            aniManager.SetAnimation( currAnimation );
        }

        // 캐릭터 정보 셋팅
        SetStatus( character, true );
        // SetStatus ran with isKeepCurrent true, so current values are kept while bases come from
        // the new script; the collider is then resized from that script.
        SetCollider( character );

        // The skill set is swapped last; a missing one logs and returns before the fog-of-war and
        // transparency refresh.
        NsSkillSetScript skillSet = NsScriptManager.instance.GetSkillSetScript( character.skillSet);
        if( null == skillSet )
        {
            NsLog.Error("Cannot find SkillSetScript. index: {0}", character.skillSet);
            return;
        }
        skillManager.ChangeSet( skillSet );

        // Re-applies the current fog state to the new renderers and attached objects, then
        // recomputes alpha.
        SetFogOfWarVisible(isHideOnFOW == false);   // 가려진 상태인지에 따라 visible체크

        UpdateTransparency();
    }

    /// <summary>
    /// Indexed by StatusType; every read decrypts through NsSecurity, and every write encrypts the
    /// changed NsStatus back into its slot.
    /// </summary>
    protected byte[][] _statusEncrypted;
    /// <summary>
    /// Plain caches of the SPEED and SPEED_RUN current values, refreshed by every write path for
    /// those two types, so the per-frame move and GetStatusValue read them without decrypting.
    /// </summary>
    protected float _statusMoveSpeed;
    protected float _statusRunSpeed;

    //-----------------------------------------------------------------------------
    /// @brief	status 정보 설정
    //-----------------------------------------------------------------------------
    public void SetStatus(NsCharacterScript script, bool isKeepCurrent)
    {
        // Each listed type gets a max of float.MaxValue and a min of 0; only HP and the two speeds
        // take base values from the script, and the rest start from 0.
        ChangeStatus(StatusType.HP, script.hp, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.SPEED, script.moveSpeed, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.SPEED_RUN, script.moveSpeedRun, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.ATTACK, 0, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.DEFENCE, 0, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.EVADE_RATE, 0, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.OPPORTUNITYATTACK_RATE, 0, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.MONEYADD_RATE, 0, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.FEVERTIME, 0, float.MaxValue, 0, isKeepCurrent);
        ChangeStatus(StatusType.CRAZYCOMBO_TIME, 0, float.MaxValue, 0, isKeepCurrent);

        // A dead character is held at zero HP even after new bases are applied, as during a
        // transform.
        if( IsDead() )
        {
            SetStatusValue(StatusType.HP, 0);
        }
    }

    public void ResetStatus()
    {
        // Calls Reset on each status in turn and refreshes the two speed caches from the reset
        // values.
        for( int i = 0; i < (int)StatusType.MaxType; ++i )
        {
            NsStatus status = (NsStatus)NsSecurity.DecryptDESMemory( _statusEncrypted[i] );
            
            status.Reset();

            _statusEncrypted[i] = NsSecurity.EncryptDESMemory( status );

             if (i == (int)StatusType.SPEED)
             {
                 _statusMoveSpeed = status.currValue;
             }
             else if (i == (int)StatusType.SPEED_RUN)
             {
                 _statusRunSpeed = status.currValue;
             }
        }
    }

    public void ChangeStatus(StatusType type, float baseValue, float max, float min, bool isKeepCurrent)
    {
        // MaxType only sizes the array, so it is rejected by this and every other status accessor.
        if (type == StatusType.MaxType)
        {
            return;
        }

        NsStatus status = (NsStatus)NsSecurity.DecryptDESMemory( _statusEncrypted[(int)type] );
        
        status.ChangeStatus(baseValue, max, min, isKeepCurrent, false);

        _statusEncrypted[(int)type] = NsSecurity.EncryptDESMemory( status );

        if (type == StatusType.SPEED)
        {
            // The cache takes status.currValue, as in SetStatusValue and AddStatusValue, so it
            // matches the stored current value whether or not it was kept.
            _statusMoveSpeed = status.currValue;
        }
        else if(type == StatusType.SPEED_RUN)
        {
            _statusRunSpeed = status.currValue;
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	status value 설정
    //-----------------------------------------------------------------------------
    public void SetStatusValue(StatusType type, float value)
    {
        // The caches take status.currValue after ChangeValue rather than the requested value, so
        // they hold whatever the status stored.
        if (type == StatusType.MaxType)
        {
            return;
        }

        NsStatus status = (NsStatus)NsSecurity.DecryptDESMemory( _statusEncrypted[(int)type] );
        status.ChangeValue(value);
        _statusEncrypted[(int)type] = NsSecurity.EncryptDESMemory( status );

        if (type == StatusType.SPEED)
        {
            _statusMoveSpeed = status.currValue;
        }
        else if(type == StatusType.SPEED_RUN)
        {
            _statusRunSpeed = status.currValue;
        }
    }

    /// <summary>
    /// Adds to the stored current value through ChangeValueAdd; the caches again follow the stored
    /// result.
    /// </summary>
    public void AddStatusValue( StatusType type, float value )
    {
        if (type == StatusType.MaxType)
        {
            return;
        }

        NsStatus status = (NsStatus)NsSecurity.DecryptDESMemory( _statusEncrypted[(int)type] );
        status.ChangeValueAdd(value);
        _statusEncrypted[(int)type] = NsSecurity.EncryptDESMemory( status );
        
        if (type == StatusType.SPEED)
        {
            _statusMoveSpeed = status.currValue;
        }
        else if(type == StatusType.SPEED_RUN)
        {
            _statusRunSpeed = status.currValue;
        }
    }

    //-----------------------------------------------------------------------------
    /// @brief	status value 얻기
    //-----------------------------------------------------------------------------
    public float GetStatusValue(StatusType type)
    {
        // MaxType yields 0. The two speeds come from the plain caches, and every other type is
        // decrypted.
        if (type == StatusType.MaxType) return 0f;

        if (type == StatusType.SPEED)
        {
            return _statusMoveSpeed;
        }
        else if(type == StatusType.SPEED_RUN)
        {
            return _statusRunSpeed;
        }

        NsStatus status = (NsStatus)NsSecurity.DecryptDESMemory( _statusEncrypted[(int)type] );
        return status.currValue;
    }

    public NsStatus GetStatus(StatusType type)
    {
        // MaxType yields null; other types return the object that DecryptDESMemory produces for
        // that slot.
        if( type == StatusType.MaxType )
        {
            return null;
        }

        return (NsStatus)NsSecurity.DecryptDESMemory( _statusEncrypted[(int)type] );
    }
    
    public void SetEnableCharacterCollision( bool enable )
    {
        // Toggles Physics.IgnoreCollision between this character and each other character in the
        // client list. When enabling, dead characters are skipped and stay non-colliding. The
        // controller pair is used whenever this character has a controller, and the capsule pair
        // otherwise.
        foreach( NsCharacterObject ob in NsClientObjectManager.instance.characterList )
        {
            if( this == ob )
            {
                continue;
            }

            if( enable &&
                ob.IsDead() )
            {
                continue;
            }

            Collider c;
            Collider d;

            if( null != _controller )
            {
                c = ob._controller;
                d = _controller;
            }
            else
            {
                c = ob._collider;
                d = _collider;
            }
            
            Physics.IgnoreCollision( c, d, enable == false );
        }
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	버프 중첩
    //-----------------------------------------------------------------------------
    public override void ApplyBuff( int groupIndex, int buffIndex = -1 )
    {
        // A groupIndex of -1 or an unknown group does nothing.
        if( -1 == groupIndex )
        {
            return;
        }
        
        NsBuffGroupScript buffGroupScript = NsScriptManager.instance.GetBuffGroupScript( groupIndex );
        if( null == buffGroupScript )
        {
            return;
        }

        // buffIndex -1 starts every buff in the group, each with its list index; any other index
        // starts just that buff, and an index past the end is ignored.
        if( buffIndex == -1 )
        {
            for( int i = 0; i < buffGroupScript.buffList.Count; ++i )
            {
                _buffManager.StartBuff( buffGroupScript.buffList[ i ], groupIndex, i );
            }
        }
        else
        {
            if( buffIndex >= buffGroupScript.buffList.Count )
            {
                return;
            }

            _buffManager.StartBuff( buffGroupScript.buffList[ buffIndex ], groupIndex, buffIndex );
        }
    }

    public override void RemoveBuff(int groupIndex, int buffIndex)
    {
        _buffManager.RemoveBuff(groupIndex, buffIndex);
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	shake 설정
    //-----------------------------------------------------------------------------
    public void SetShake( Vector3 dir )
    {
        _modelManager.SetShake( dir );
    }

    public bool IsInvincible() // 무적상태
    {
        // Invincibility is a buff state, true while the buff manager has an active Invincible
        // buff.
        return _buffManager.IsActiveBuff( BuffType.Invincible );
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	안개 밖에 있을 경우 보이지 않도록 처리
    //-----------------------------------------------------------------------------
    public void SetFogOfWarVisible( bool isVisible )
    {
        // target 체크
        bool prevHideOnFOW = _isHideOnFOW;

        // The previous flag is kept so alpha is recomputed only when the hidden state actually
        // flips; renderers, attached world objects and effects are updated on every call.
        _isHideOnFOW = !isVisible;

        // 렌더러 끄기
        _modelManager.SetActiveRender( isVisible );
        
        // attach worldobject도 on/off 체크
        for( int i = 0; i < _collectedWorldObjectList.Count; i++ )
        {
            NsWorldObject worldObj = NsClientObjectManager.instance.FindWorldObject( _collectedWorldObjectList[i] );
            if( null != worldObj &&
                worldObj.property.isAttach )
            {
                 worldObj.SetActiveRender( isVisible );
            }
        }
        
        // 이펙트 끄기, 이펙트는 매니저에서 일괄체크 (대부분 target으로)
        NsEffectManager.instance.SetFogOfWarVisible(_gameID, _isHideOnFOW);
        
        // 투명도 체크
        if( prevHideOnFOW != _isHideOnFOW )
        {
            UpdateTransparency();
        }
    }

    public bool IsVisible()
    {
        // Only Transparent counts as invisible; Translucence, such as an ally under a stealth
        // buff, still counts as visible.
        if( CheckStealthType() == NsStealthType.Transparent)
        {
            return false;
        }
        
        return true;
    }

    public bool IsDead()
    {
        // Based only on the state manager's current state, not on HP.
        return ( GameObjectState.DEAD == _stateManager.GetCurrStateType() );
    }

    public bool IsRespawn()
    {
        return ( GameObjectState.RESPAWN == _stateManager.GetCurrStateType() );
    }

    public bool IsAttack()
    {
        return ( GameObjectState.ATTACK == _stateManager.GetCurrStateType() );
    }

	//-----------------------------------------------------------------------------
	// 피격
	//-----------------------------------------------------------------------------
	public override void OnDamage(NsBaseObject attacker, int damageIndex)
	{
	    // Every hit shakes the model upward; the color flash is skipped in fever mode.
	    SetShake( Vector3.up );

        if( false == _isFeverMode )
        {
            _modelManager.SetColor( _damageColor, _maxDamageColorTime ); // (효과)히트액션
        }
	    
	    // A hit interrupts any uniform-force arc and sets the transform straight to the script's
	    // initial height, with no controller move.
	    if( null != _uniformForceCoroutine )
        {
            NsCoroutine.KillCoroutine(_uniformForceCoroutine);
            _uniformForceCoroutine = null;

            NsTransformUtil.SetPositionY( base.transform, property.initialHeightPos );
        }
	    
	    // Triggers receive this character's ID, while the effect manager receives the attacker's
	    // ID.
	    NsTriggerManager.instance.OnDamage( gameID );
	    
	    // 캐릭터에게 설정된 effect 중 맞을 때 재생되는 이팩트 있으면 재생
	    NsEffectManager.instance.OnDamage( attacker.gameID );
	}

    public override void Remove()
    {
        // Removes only the billboard and the debug collider; the managers are released in Destroy.
        NsBillboardUIManager.instance.RemoveCharacterBillboard(gameObjectType, gameID);
        
        NsDebugInfoManager.instance.RemoveDebugCollider( _debugColliderId );
    }

    //-----------------------------------------------------------------------------
    /// @brief	지정된 노드 보임/안보임 설정
    //-----------------------------------------------------------------------------
    public override void SetVisibleNode(string nodeName, bool visible)
    {
        _modelManager.SetVisibleNode(nodeName, visible);
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	투명도 설정 (alpha)
    //-----------------------------------------------------------------------------
    public override void UpdateTransparency()
    {
        // Translucence uses the play constant's stealth alpha and Transparent uses 0. Opaque
        // restores the original material alpha instead of setting 1, yet buffs and the billboard
        // still receive 1.
        NsStealthType stealthType = CheckStealthType();

        // 애들 투명모드 구현
        float value = 1f;
        if(stealthType == NsStealthType.Translucence)
        {
            value = NsPlayConstant.instance.stealthTransparent;
            _modelManager.SetAlpha(value);
        }
        else if(stealthType == NsStealthType.Transparent)
        {
            value = 0f;
            _modelManager.SetAlpha(value);
        }
        else
        {
            _modelManager.RestoreMaterialColorAlpha();
        }

        // buff관리 - buff object 투명효과 on off
        _buffManager.SetAlpha(value);

        // attach worldobject도 on/off 체크
        for( int i = 0; i < _collectedWorldObjectList.Count; i++ )
        {
            // Attached world objects recompute their own alpha rather than taking this value.
            NsWorldObject worldObj = NsClientObjectManager.instance.FindWorldObject( _collectedWorldObjectList[i] );
            if( null != worldObj &&
                worldObj.property.isAttach )
            {
                 worldObj.UpdateTransparency();
            }
        }

        // billboardui - hp bar 투명효과 on off
        if (stealthType == NsStealthType.Transparent)
        {
            NsBillboardUIManager.instance.SetAlpha(_gameObjectType, _gameID, value);
        }
        else
        {
            NsBillboardUIManager.instance.SetAlpha(_gameObjectType, _gameID, value);
        }
    }
    
    //-----------------------------------------------------------------------------
    /// @brief	스텔스설정 체크
    //-----------------------------------------------------------------------------
    public override NsStealthType CheckStealthType()
    {
        // 안개 밖 object는 무조건 투명
        if (_isHideOnFOW)
        {
            // Fog of war overrides every stealth rule.
            return NsStealthType.Transparent;
        }

        // Team is compared with the local character stored in NsMyInfo by InitSetting. Allies see
        // a stealth-buffed character as Translucence; enemies see it as Transparent unless a pink
        // ward exposes it.
        bool isAlly = ( NsMyInfo.instance.characterObject.teamType == teamType )? true : false;
        if( _isStealthBuff )
        {
            if( isAlly )
            {
                return NsStealthType.Translucence;
            }
            else
            {
                if( _isExposedToPinkWard )
                {
                    var isClearVisionByEnemyWard = IsInStealthZone() && false == _isStealthVision;
                    if (isClearVisionByEnemyWard)
                    {
                        return NsStealthType.Transparent;
                    }

                    return NsStealthType.Translucence;
                }

                return NsStealthType.Transparent;
            }
        }
        else
        {
            // 스텔스존 안에서는 Stealth vision 여부에 따라 처리
            if (IsInStealthZone())
            {
                // Without a stealth buff, a stealth zone hides the character fully unless stealth
                // vision is on, which gives Translucence instead.
                var isClearVision = _isStealthVision;
                return isClearVision ? NsStealthType.Translucence : NsStealthType.Transparent;
            }
        }
        
        return NsStealthType.Opaque;
    }

    //-----------------------------------------------------------------------------
    /// @brief	월드오브젝트 파악
    //-----------------------------------------------------------------------------
    public int GetCollectedObjectCount( int targetIndex )
    {
        // Counts collected objects whose script index matches, and duplicates each count: two
        // collected objects with index 5 give 2.
        int count = 0;
        for( int i = 0; i < _collectedWorldObjectList.Count; i++ )
        {
            NsWorldObject worldObj = NsClientObjectManager.instance.FindWorldObject( _collectedWorldObjectList[i] );
            if( null != worldObj &&
                targetIndex == worldObj.property.index )
            {
                count += 1;
            }
        }
        return count;
    }
    
    public void SetCollectedWorldObject( int worldObjectID )
    {
        _collectedWorldObjectList.Add( worldObjectID );
    }
    
    public void RemoveCollectedWorldObject( int worldObjectID )
    {
        _collectedWorldObjectList.Remove( worldObjectID );
    }

    public void ClearCollectedWorldObject()
    {
        // InitSetting calls this on each setup, so collected IDs do not carry over.
        _collectedWorldObjectList.Clear();
    }

    // 강체효과 적용 관련
    Rigidbody[] _rigidBodyList; // 애니메이션 대신 강체 적용
    /// <summary>
    /// Same length and index order as _rigidBodyList; both arrays are filled in InitSetting.
    /// </summary>
    Quaternion[] _rigidbodyDefaultRotations; // 초기 강체 위치
    Vector3[] _rigidbodyDefaultPositions;
    /// <summary>
    /// Set only for characters without joints; Deactive drops it.
    /// </summary>
    BoxCollider _oneRigidbodyCollider;
    /// <summary>
    /// Handle of the running uniform-force coroutine, or null; Deactive, OnDamage and each new
    /// SetForceUniformDir kill it.
    /// </summary>
    protected System.Collections.Generic.IEnumerator<float> _uniformForceCoroutine;

    // 그림자
    protected GameObject _circleShadow;
    /// <summary>
    /// Null until SetCircleShadow receives a shadow; InitializeOnAwake clears it.
    /// </summary>
    public GameObject circleShadow
    {
        get { return _circleShadow; }
    }
};
