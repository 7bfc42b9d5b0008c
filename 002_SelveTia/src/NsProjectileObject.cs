/*
 * A pooled projectile. InitializeOnAwake sets up the collider manager, the optional effect helper
 * and the renderers once. Initialize then places the projectile, picks its movement controller
 * from the factory and arms its collider for each use. Update hands motion to the controller while
 * the projectile is active. Removal runs through the owner's projectile manager, which calls
 * CheckEffect: a projectile with an effect helper is first hidden and made inactive, and is taken
 * out on a later removal. Collisions are handled offline only, covering guard bounces, evasion,
 * piercing and damage records.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------
public class NsProjectileObject : NsBaseObject
{
    NsSkillScript   _skillscript;
    NsProjectileControll _controll;
    NsAttackColliderManager _colliderManager;
    Renderer[] _renderers;
    MeshRenderer [] _meshRenderers;
    NsMainTainEffectHelper _effect;

    /// <summary>
    /// Multiplies controller speed. It is 1 after Initialize and can be changed through
    /// AdjustSpeed.
    /// </summary>
    float   _adjustSpeedFactor = 0;

    /// <summary>
    /// The homing target is held weakly; target returns null once it is collected or never set.
    /// </summary>
    System.WeakReference _targetRef;



    public NsProjectileScript   property { get; set; }

    public NsCharacterObject    owner { get; set; }

    public float    progressDistance { get; set; }

    public float    processLife { get; set; }

    public bool     isBackward { get; set; }

    public NsAttackColliderManager colliderManager { get { return _colliderManager; } }

    public float    elapsedTime { get; set; }

    bool _isActive = true;

    public bool IsEnableCollision()
    {
        return _colliderManager.enabled;
    }

    public Vector3  endPos { get; set; }

    NsParabolicMotionCalculator _curveCalculator = new NsParabolicMotionCalculator();
    public NsParabolicMotionCalculator curveCalucaltor { get { return _curveCalculator; } }

    //-------------------------------------------
    public NsBaseObject target
    {
        get
        {
            if( _targetRef == null )
                return null;

            return _targetRef.Target as NsBaseObject;
        }
    }

    //-------------------------------------------
    public override void InitializeOnAwake()
    {
        _gameObjectType = GameObjectType.Projectile;

        _colliderManager = gameObject.AddComponent<NsAttackColliderManager>();

        // Collision events are handled locally only in offline, non-tool play.
        if ( NsMainScript.instance._isOnline == false && NsMainScript.instance._isTool == false )
        {
            _colliderManager.RegisterEnterListener(OnAttackCollisionEvent);
        }

        _effect = GetComponentInChildren<NsMainTainEffectHelper>();

        if( null != _effect )
        {
            _effect.Initialize();
        }

        _meshRenderers = GetComponentsInChildren<MeshRenderer>();

        _renderers = GetComponentsInChildren<Renderer>();

        elapsedTime = 0;

        endPos = Vector3.zero;
    }

    public override void Destroy()
    {
        NsBillboardUIManager.instance.RemoveDebugInfoBillboad( gameID );
    }

    public override void Deactive()
    {
        Reset();
    }

    public void Reset()
    {
        if( NsBillboardUIManager.instance != null )
            NsBillboardUIManager.instance.RemoveDebugInfoBillboad( gameID );

        // -1 marks the object as not in use until Initialize assigns a new id.
        _gameID = -1;

        property = null;
        owner = null;
        _controll = null;
        processLife = 0;
        isBackward = false;
        elapsedTime = 0.0f;
    }

    //-------------------------------------------
    public void Initialize(int id, uint attackId, Vector3 startPos, Quaternion startRot, NsProjectileScript propertyInfo, NsCharacterObject ownerInfo, NsProjectileInfo offsetInfo, NsSkillScript skillscript, bool isCollision )
    {
        _isActive = true;
        _gameID = id;

        property = propertyInfo;
        owner = ownerInfo;
        _teamType = owner.teamType;
        _skillscript = skillscript;

        _adjustSpeedFactor = 1f;

        processLife = property.lifeTime;

        elapsedTime = 0.0f;

        // The rotation is set first because the offset position is rotated by it. With zero
        // offsetRot and a start rotation facing +X, offsetPos (0,0,1) places the projectile 1 unit
        // along +X.
        SetRotation( startRot * Quaternion.Euler( offsetInfo.offsetRot ) );
        Vector3 offsetPos = rotation * offsetInfo.offsetPos;
        SetPosition( startPos + offsetPos);

        // The controller is fetched after the pose is final, since controllers such as the point
        // type read the position and direction in Initialize.
        _controll = NsProjectileControllFactory.GetControll( property.controllType );
        _controll.Initialize(this);

        if( null != _colliderManager )
        {
            // Every collider type except Wall is set up for single hits.
            bool isSingleHit = ( ColliderType.Wall != property.colliderType );
            _colliderManager.Initialize( this, isSingleHit );

            if( isCollision == true )
            {
                _colliderManager.SetCollider( attackId , property.colliderInfo0.x, property.colliderInfo1, true );
            }
        }

        PlayMoveSound();
    }


    
    //-------------------------------------------
    void Update()
    {
        // Inactive projectiles, hidden while an effect plays, stop moving but keep ageing.
        if( _isActive == true )
            _controll.Update(this, _adjustSpeedFactor);

        // Time is added after the controller runs, so on the first frame the controller sees 0.
        elapsedTime += Time.deltaTime;
    }

    void FixedUpdate()
    {
        
    }

    //-------------------------------------------
    public override void Remove()
    {
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX(property.dieSound);

        if ( null != _colliderManager )
        {
            _colliderManager.Reset();
        }
        
        // This may leave the projectile listed and hidden, since the manager calls CheckEffect
        // first.
        owner.projectileManager.Remove(this);
    }

    public void CheckRemove()
    {
        if( false == isLiveEffects() )
            owner.projectileManager.Remove(this);
    }

    bool isLiveEffects()
    {
        if( null != _effect )
        {
            if( _effect.isLive == true )
                return true;
        }

        return false;
    }

    public bool CheckEffect()
    {
        // Returns true when removal can proceed: there is no effect helper, or this projectile was
        // already deactivated by an earlier call.
        if( null == _effect || _isActive == false )
            return true;

        _isActive = false;
        for( int i = 0; i < _meshRenderers.Length; ++ i )
            _meshRenderers[i].enabled = false;
        
        // Only mesh renderers are hidden and the projectile is handed to the effect helper. The
        // caller keeps it listed because false is returned.
        _effect.Set(this);
        return false;
    }

    //-------------------------------------------
    public void OnAttackCollisionEvent( NsBaseObject attacker, NsBaseObject victim )
    {
        if( null == attacker || null == victim )
            return;

        // The reported attacker is replaced by the owner, so damage is credited to the firing
        // character.
        attacker = owner;
        bool isOtherProjectileIsPierceing = false;

        switch(victim.gameObjectType)
        {
        case GameObjectType.Character:
            {
                var chara = victim as NsCharacterObject;

                {
                    // 가드에 들어오면 발사체 정보를 변경한다.
                    if( GameObjectState.DEFENSE == chara.stateManager.GetCurrStateType() )
                    {
                        NsSingletonBehaviour<NsTimeScaleManager>.instance.Play( NsDefine.GlobalStiffTimeScale, NsDefine.GlobalStiffTime );

                        // The current rotation is inverted. For a pure yaw of 30°, this gives
                        // -30°.
                        SetRotation( Quaternion.Inverse(rotation) );

                        // Guarding transfers the projectile to the defender and its team, and
                        // returns before any damage record or removal.
                        owner.projectileManager.ChangeOwner( this, chara);
                        _teamType = chara.teamType;

                        chara.stateManager.ChangeState(GameObjectState.DEFENSEBOUNCE,null);
                        var state = (NsCharacterDefenseBounceState)chara.stateManager.currState;
                        state.SetBounceTarget(this);

                        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/HeroGuard");

                        return;
                    }

                    NsPlayScene playScene = (NsPlayScene)NsSceneManager.instance.curScene;
                    // An evaded hit also returns early: no damage is recorded and the projectile
                    // survives.
                    if( playScene.CheckPlayerEvade(chara) )
                    {
                        return;
                    }
                }
                break;
            }
        case GameObjectType.Projectile:
            var pjt = victim as NsProjectileObject;
            isOtherProjectileIsPierceing = pjt.property.isPiercing;
            // piercing is true. Don't destroy projectile.
            if( pjt.property.isPiercing == false && property.isPiercing == false )
                pjt.Remove();
            break;
        };

        NsDecisionProcess.AddCollideInfo( attacker, victim, _skillscript, true, property.damageIndex );

        // If either side pierces, this projectile survives. A non-piercing projectile hitting a
        // piercing one therefore leaves both in play.
        if( property.isPiercing == false && isOtherProjectileIsPierceing == false )
            Remove();
    }

    public void SetTarget(NsBaseObject targetObject)
    {
        _targetRef = new System.WeakReference(targetObject);
    }


    public void SetVisible(bool visible)
    {
        for( int i = 0; i < _renderers.Length; ++ i )
            _renderers[i].enabled = visible;
    }

    public void SetEnableCollision(bool enabled)
    {
        _colliderManager.enabled = enabled;
    }

    public static float GetFinalRange( NsProjectileInfo offsetInfo, NsProjectileScript script )
    {
        // The forward offset extends the range. For example, a range of 10 with offsetPos.z of 2
        // gives 12.
        return script.range + offsetInfo.offsetPos.z;
    }

    // Online realtel
    public void AdjustSpeed( float value )
    {
        _adjustSpeedFactor = value;
    }

    //---------------------------------------------
    public void ResetMove()
    {
        _controll.Initialize(this);
    }

    public void PlayMoveSound()
    {
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX( property.moveSound );
    }
}
