/*
 * Holds the state of one launched effect on its pooled GameObject. Initialize copies the effect
 * script and resolves a lifetime: the script's fixed value, or the owner's current animation
 * reached through a weak reference to its animation manager. It then saves the local transform,
 * builds a trail or particle controller, places the object relative to the owner, runs the
 * NsEffectBehaviour initializers and starts the timer for non-looping effects outside tool mode.
 * DeActive detaches the object and restores the saved transform so it can be reused; OnDestroy
 * lets the controller release its resources.
 */
using UnityEngine;

/// <summary>
/// NsEffectObject
/// </summary>
public class NsEffectObject : MonoBehaviour
{
    /// <summary>
    /// Built only on the first launch of this component. Later launches re-initialize the same
    /// controller, so the type chosen then and the arrays it was given stay in place.
    /// </summary>
    private NsBaseEffect _effect; // 이펙트에 관한 Control은 effect에서.

    private float _lifeTime;
    private bool _isLoop;

    private NsEffectScript _property;
    private int _ownerID;

    private NsEffectTimer _timer;
    private AnimationIndex _animationIndex;
    /// <summary>
    /// Weak, so the effect holds no strong reference to the owner's animation manager.
    /// ownerAniManager yields null when none was set or the target is gone.
    /// </summary>
    private System.WeakReference _ownerAniManagerRef;
    /// <summary>
    /// Copied from a character owner at launch and later overwritten by SetFogOfWarVisible.
    /// NsEffectManager.OnDamage reveals only effects where it is false.
    /// </summary>
    private bool _isHideOnFOW;

    /// <summary>
    /// Local transform captured on each Initialize before placement; ResetData restores it.
    /// </summary>
    private Vector3 _originPosition;
    private Quaternion _originRotation;
    private Vector3 _originScale;

    private bool _isPlayBack;
    private float _speed;

    #region PROPERTIES

    public NsBaseEffect effect { get { return _effect; } }
    public bool isLoop { get { return _isLoop; } }

    public NsEffectScript property { get { return _property; } }
    public int ownerID { get { return _ownerID; } } 

    public NsEffectTimer timer { get { return _timer; } }

    private NsAnimationManager ownerAniManager
    {
        // ownerAniManager가 사라질 수도 있다는 warning 무시
        get { return _ownerAniManagerRef == null ? null : _ownerAniManagerRef.Target as NsAnimationManager; }
    }

    public bool IsHideOnFOW
    {
        get { return _isHideOnFOW; }
    }

    public float createTime { get; set; }

    #endregion
    //////////////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////////////////
    /// METHODS
    /////////////////////////////////////////////////////////////////////////
    public NsEffectObject()
    {
        // Allocated once and initialized again on each non-looping launch outside tool mode.
        _timer = new NsEffectTimer();

        _originPosition = new Vector3( 0f, 0f, 0f );
        _originRotation = new Quaternion( 0f, 0f, 0f, 0f );
        _originScale = new Vector3( 0f, 0f, 0f );
    }

    /// <summary>
    /// Returns false only for a non-looping script with zero lifetime and no owner animation
    /// manager; in that case the transform, controller and timer are left untouched.
    /// </summary>
    public bool Initialize( NsEffectScript script, NsBaseObject owner, ParticleSystem[] particles, ParticleEmitter[] legacyParticles, NsEffectBehaviour[] effectBehaviours, Vector3 position = new Vector3() )
    {
        // Initialize
        _property = script;
        _isLoop = _property.isLoop;        
        _speed = 1f;       
        _animationIndex = AnimationIndex.None;
        // Stays -1 when there is no owner.
        _ownerID = -1;

        SetLifeTime( owner );

        // A non-looping effect needs something that ends it. For example, lifeTime 0 with isLoop
        // false and no animation manager fails here.
        if (false == _isLoop && 0f == _lifeTime && null == ownerAniManager)
        {
            NsLog.Error( "[NsEffectObject] Loop is false && lifeTime is 0, effectIndex : {0}", _property.index );
            return false;
        }

        _isPlayBack = false;

        // Save Origin transform
        _originPosition = transform.localPosition;
        _originRotation = transform.localRotation;
        _originScale = transform.localScale;

        // Create Effect
        CreateEffect(particles, legacyParticles);

        // Valid 체크가 되었으니 아래부터 값을 세팅
        if(null != owner)
        {
            _ownerID = owner.gameID;

            _isHideOnFOW = false;
            if (owner is NsCharacterObject)
            {
                NsCharacterObject characterObject = owner as NsCharacterObject;
                // Character owners pass on their fog-of-war hiding; other owners leave it false.
                _isHideOnFOW = characterObject.isHideOnFOW;
            }
        }

        SetTransform(script, position, owner);

        if(null != effectBehaviours)
        {
            for (int i = 0; i < effectBehaviours.Length; i++)
                effectBehaviours[i].Initialize();
        }

        // No timer is initialized for looping effects or in tool mode; looping effects end only
        // through the manager's removal calls.
        if(false == NsMainScript.instance._isTool && false == _isLoop)
        {
            _timer.Initialize(
                ownerAniManager, 
                _lifeTime, 
                _animationIndex, 
                _property.isUnaffectedByTimeScale 
                );            
        }
        
        return true;
    }

    private void SetTransform( NsEffectScript script, Vector3 position, NsBaseObject owner )
    {
        // Places the object in world space at rotation(offsetRot + node rotation) * (offsetPos +
        // saved local position) + node position + position. For example, a node at (10,0,0) yawed
        // 90°, offsetPos (0,0,1), a zero saved position and zero offsetRot turn the offset into
        // (1,0,0), so the effect lands at (11,0,0).
        Vector3 rotation = Vector3.zero;
        Quaternion offsetRotation = Quaternion.Euler( _property.offsetRot );

        if (null != owner)
        {
            Transform ownerTransform = owner.transform;
            // FindTransformByName writes its out argument even on failure, so a missing node falls
            // back to the owner root.
            if (!( string.IsNullOrEmpty( _property.attachNodeName ) ) && false == NsFindComponent.FindTransformByName( owner.gameObject, _property.attachNodeName, out ownerTransform ))
            {
                ownerTransform = owner.transform;
            }

            if (_property.isAttach)
            {
                // Attached effects follow the node; the world position is still set explicitly
                // below.
                gameObject.transform.SetParent( ownerTransform, false );
            }

            offsetRotation = Quaternion.Euler( _property.offsetRot + ownerTransform.rotation.eulerAngles );
            position += ownerTransform.position;
            // The added rotation comes from the owner root, while offsetRotation uses the node's
            // rotation.
            rotation = owner.rotation.eulerAngles;
        }
        else
        {
            if(!string.IsNullOrEmpty(_property.attachNodeName)) // 오너가 없고 노드가 정해져있는 경우 출력
                NsLog.Error( "[NsEffectObject] owner is null, script index : " + script.index );
        }

        // 이펙트의 Origin Pos 값을 적용한다.
        position = ( offsetRotation * ( _property.offsetPos + _originPosition ) ) + position;
        gameObject.transform.position = position;

        // rotation
        if (EffectType.Trail != _property.type)
            gameObject.transform.rotation = Quaternion.Euler( gameObject.transform.localRotation.eulerAngles + _property.offsetRot + rotation );

        // scale
        Vector3 tmpScale = gameObject.transform.localScale;
        // Scale is multiplied per axis; for example, (1,1,1) with offsetScale (2,2,2) becomes
        // (2,2,2). Because ResetData restores the saved scale, the multipliers do not add up
        // across reuses.
        tmpScale.Set( tmpScale.x * _property.offsetScale.x, tmpScale.y * _property.offsetScale.y, tmpScale.z * _property.offsetScale.z );
        gameObject.transform.localScale = tmpScale;
    }

    public bool CheckStartActive( NsBaseObject owner )
    {
        // Visible in tool mode, without an owner, or with a non-character owner; otherwise it
        // follows the character's visibility.
        if (NsSingletonBehaviour<NsMainScript>.instance._isTool)
            return true;

        if (null == owner)
            return true;

        if (!( owner is NsCharacterObject ))
            return true;

        NsCharacterObject currCharacter = owner as NsCharacterObject;
        return currCharacter.IsVisible();
    }

    private void SetLifeTime(NsBaseObject owner)
    {
        // Only scripts that use animation time with an owner look up an animation manager. The
        // lookup happens only when the owner has a parent transform or tool mode is on, and the
        // manager's current animation index then goes to the timer.
        _lifeTime = _property.lifeTime; // 기본 설정시간으로 이펙트를 생성시킨다

        if (true != _property.isAnimationTime)
            return;

        if (null == owner)
            return;

        // Character가 가지고 있는 애니메이션 시간을 먼저 참조
        // 상위 Node가 있으면 ani..
        if (null != owner.transform.parent)
        {
            NsAnimationManager animationManager = GetAnimationManager(owner);
            _ownerAniManagerRef = new System.WeakReference( animationManager );
        }
        // 툴모드에서는 onCharacterAni가 MakeNode보다 미리 실행되기 때문에 애니메이션 길이를 참조할 수 있도록  임시 처리
        else if (NsSingletonBehaviour<NsMainScript>.instance._isTool == true)
        {
            // 참조 애니매니져 가져오기
            NsAnimationManager animationManager = GetAnimationManager( owner );
            _ownerAniManagerRef = new System.WeakReference( animationManager );
        }

        if (ownerAniManager != null)
        {
            _animationIndex = ownerAniManager.GetCurrAniIndex();
        }
    }

    private NsAnimationManager GetAnimationManager(NsBaseObject owner)
    {
        // Searches the owner and its children, preferring a character over a world object.
        NsCharacterObject character = owner.transform.GetComponentInChildren<NsCharacterObject>();
        if (null != character)
            return character.aniManager;

        NsWorldObject world = owner.transform.GetComponentInChildren<NsWorldObject>();
        if (null != world)
            return world.aniManager;

        return null;
    }

    private void CreateEffect(ParticleSystem[] particles, ParticleEmitter[] legacyParticles)
    {
        if (null == _effect)
        {
            if(EffectType.Trail == _property.type)
            {
                // 시간 제어는 다른 Script로
                _effect = new NsTrailEffect( gameObject );
            }
            else
            {
                _effect = new NsParticleEffect(gameObject, particles, legacyParticles, _property.isUnaffectedByTimeScale );
            }
        }

        // Runs on every launch, which re-enables legacy emitters and resets their countdowns.
        _effect.Initialize( _isLoop );
    }

    public void TransformCharacter(GameObject transTarget)
    {
        // Assigning parent keeps the object's world position.
        this.gameObject.transform.parent = transTarget.transform;
    }

    public void DeActive()
    {
        ResetData();

        // Drops the animation manager reference so a reused object does not time itself from the
        // previous owner.
        _ownerAniManagerRef = null;

        if(null != _effect)
        {
            _effect.DeActive();
        }
    }

    public void Stop()
    {
        // Stop and GetMaxLifeTime need the controller that CreateEffect builds, so Initialize must
        // have passed its lifetime check.
        _effect.Stop();
    }

    public float GetMaxLifeTime()
    {
        return _effect.GetMaxLifeTime();
    }

    private void ResetData()
    {
        // Detached first, so the restored values are relative to the scene root.
        gameObject.transform.parent = null;
        gameObject.transform.localPosition = _originPosition;
        gameObject.transform.localRotation = _originRotation;
        gameObject.transform.localScale = _originScale;
    }

    private void OnDestroy()
    {
        if (null != _effect)
        {
            _effect.Destroy();
        }
    }

    public void SetActive(bool isActive)
    {
        // Calls SetActive only when the state actually changes.
        if (gameObject.activeSelf != isActive)
        {
            gameObject.SetActive( isActive );
        }
    }

    public void SetFogOfWarVisible( bool isHideOnFOW )
    {
        _isHideOnFOW = isHideOnFOW;
    }

    public void Enable()
    {
        // Only an inactive object is shown and has its effect passed to timer.Enable; already
        // visible ones are left untouched.
        if (!gameObject.activeSelf)
        {
            SetActive( true );
            _timer.Enable( _effect );
        }
    }    
}
