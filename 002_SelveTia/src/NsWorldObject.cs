/*
 * A placed world object with its own state, animation and model managers. InitSetting binds its
 * script data, finds the model child, initializes model and animation, builds the collider and
 * places the object. FixedUpdate steps animation with the fixed delta, and Update interpolates
 * rotation. A drop movement can run as a coroutine that returns the object to its starting height.
 * Objects can be attached to an owner's node; while attaching, they take their stealth display
 * from that owner.
 */
using UnityEngine;
using System.Collections;

public class NsWorldObject : NsBaseObject
{
    NsWorldObjectScript _property;

    NsAnimationManager _aniManager;

    NsModelManager _modelManager;

    NsWorldObjectStateManager _stateManager;

    NsYBoundsCalculator _dropMover;
    Collider _collider;

    System.WeakReference _ownerRef;

    public NsWorldObjectScript property
    {
        get { return _property; }
    }

    public NsAnimationManager aniManager
    {
        get { return _aniManager; }
    }

    public NsModelManager modelManager
    {
        get { return _modelManager; }
    }

    public NsWorldObjectStateManager stateManager
    {
        get { return _stateManager; }
    }


    //----------------------------------------------
    public override void InitializeOnAwake()
    {
        _gameObjectType = GameObjectType.WorldObject;

        _stateManager = gameObject.AddComponent<NsWorldObjectStateManager>();
        if( null == _stateManager )
        {
            NsLog.Error("[WorldObject] Cannot add WorldObjectStateManager Component.");
        }
        _aniManager = new NsAnimationManager( gameObject );

        _modelManager = gameObject.AddComponent<NsModelManager>();

        _dropMover = new NsYBoundsCalculator();
    }


    public override void Destroy()
    {
        _aniManager.Destroy();

        NsDebugInfoManager.instance.RemoveDebugCollider( _debugColliderId );

        StopCoroutine(UpdateDropMoving());
    }

    public override void Deactive()
    {
        _aniManager.Deactive();

        _modelManager.Deactive();

        StopCoroutine(UpdateDropMoving());
    }

    public bool InitSetting(NsWorldObjectScript script, int inGameID, Vector3 pos, float angle, TeamType team )
    {
        _property = script;
        _gameID = inGameID;
        _teamType = team;

        // The model must be a direct child named like the script's objectName. If it is missing,
        // setup stops with false after the id and team are already set.
        Transform modelTransform = transform.FindChild(script.objectName);
        if( null == modelTransform )
        {
            NsLog.Error("Cannot find model. objectName: {0}", script.objectName);
            return false;
        }

        if( false == _modelManager.InitSetting(this, modelTransform.gameObject, property.prefabName) )
            return false;

        // The animation script is looked up by the hash of objectName. The tag-event listener is
        // registered only when one is found.
        NsAnimationScript aniScript = NsScriptManager.instance.GetAnimationScript(property.objectName.GetHashCode());
        if( false == _aniManager.InitSetting(aniScript, modelTransform.gameObject) )
            return false;
        if( null != aniScript )
            _aniManager.RegisterListener( NsEffectEventHandler.OnTagEvent );

        SetCollider();

        SetRotation( angle );
        SetPosition( pos );

        return true;
    }

    void FixedUpdate()
    {
        _aniManager.Update(Time.fixedDeltaTime);
    }

    void Update()
    {
        UpdateRotationLerp();
    }


    //----------------------------------------------
    public void SetCollider()
    {
        if( null == _collider )
        {
            _collider = NsColliderUtil.AddCollider( property.colliderShape, gameObject );
        }
        else
        {
            // An existing collider is kept when its shape matches; otherwise it is replaced, so
            // repeated InitSetting calls do not stack colliders.
            if( false == NsColliderUtil.IsCorrectShape( _collider, property.colliderShape ) )
            {
                GameObject.DestroyImmediate( _collider );
                _collider = NsColliderUtil.AddCollider( property.colliderShape, gameObject );
            }
        }

        // This needs _collider to be set, which the branch above ensures.
        SetEnableCollision( property.isEnableCollision );

        NsColliderUtil.SetColliderShape( property.colliderShape, property.colliderInfo0, property.colliderInfo1, ref _collider );

        DrawColliderShape drawShape = NsColliderUtil.GetDrawColliderShape( property.colliderShape );
        _debugColliderId = NsDebugInfoManager.instance.AddDebugColliderInfo( this, true, GetComponent<Collider>(), drawShape, ColorType.normal );
    }

    public void SetGravity(Vector3 value)
    {
    }

    //----------------------------------------------
    public void SetDropFX()
    {
        if( position.y > 5f )
        {
            // Only logged; the drop still starts from this height.
            NsLog.Error("--------------too high items height pos : {0}", position.ToString("F4"));
        }

        _dropMover.Initialize( position, NsWorldObject.startDistance, NsWorldObject.startSpeed );
        StartCoroutine(UpdateDropMoving());
    }

    const float startDistance = 3f;
    const float startSpeed = 0.3f;

    public IEnumerator UpdateDropMoving()
    {
        // The height at the start is kept so the object ends exactly there, whatever the mover's
        // last position was.
        float targetY = transform.position.y;

        while(true)
        {
            _dropMover.Update(Time.deltaTime);

            if( false == _dropMover.isPlay )
            {
                Vector3 correctionPos = transform.position;
                // Only y is corrected; x and z keep the mover's final values.
                correctionPos.y = targetY;
                transform.position = correctionPos;

                break;
            }

            transform.position = _dropMover.currentPos;

            // Resumes once per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }
    }


    //----------------------------------------------
    public override void Remove()
    {
        NsEffectManager.instance.RemoveEffectAllByOwnerId( gameID );

        NsDebugInfoManager.instance.RemoveDebugCollider( _debugColliderId );

        NsBillboardUIManager.instance.SetEnable( gameObjectType, gameID, false );

        StopCoroutine(UpdateDropMoving());
    }

    public virtual void OnRespawn()
    {
        SetOwner(null);

        _modelManager.ResetModel();
        SetActiveRender(true);

        SetEnableCollision( property.isEnableCollision );
    }


    public override void UpdateTransparency()
    {
        NsStealthType stealth = CheckStealthType();
        if (stealth == NsStealthType.Translucence)
        {
            _modelManager.SetAlpha(NsPlayConstant.instance.stealthTransparent);
        }
        else if (stealth == NsStealthType.Transparent)
        {
            _modelManager.SetAlpha(0.0f);
        }
        else
        {
            _modelManager.RestoreMaterialColorAlpha();
        }
    }

    public override NsStealthType CheckStealthType()
    {
        // While attaching to a set owner, the owner's stealth state is used instead of the zone
        // check.
        if( stateManager.GetCurrStateType() == GameObjectState.ATTACHING && null != _ownerRef )
        {
            var owner = GetOwner<NsBaseObject>();
            return owner.CheckStealthType();
        }

        if( IsInStealthZone() == true )
        {
            // Inside a stealth zone the object is semi-visible with stealth vision and fully
            // hidden without it.
            if( _isStealthVision == true )
                return NsStealthType.Translucence;

            return NsStealthType.Transparent;
        }

        return NsStealthType.Opaque;
    }


    //----------------------------------------------
    public void SetAttach(NsBaseObject owner)
    {
        var ownerNode = owner.gameObject.transform;

        // Without an attach node name, the object is parented to the owner's root transform.
        if( string.IsNullOrEmpty(property.attachNode) == false )
        {
            NsFindComponent.FindTransformByName( owner.gameObject, property.attachNode, out ownerNode );
        }

        // The local pose is kept on parenting; the following calls then move it to the owner's
        // world pose.
        transform.SetParent(ownerNode, false);

        SetRotation(owner.rotation);
        SetPosition(owner.position);
        UpdateTransparency();
    }

    public void TransformCharacter(NsCharacterObject owner)
    {
        SetAttach(owner);
    }

    public void SetOwner(NsBaseObject owner)
    {
        // Even a null owner creates a reference, so _ownerRef is non-null after any SetOwner call.
        _ownerRef = new System.WeakReference(owner);
    }

    public T GetOwner<T>() where T : NsBaseObject
    {
        // Returns null when no owner was ever set, when the owner is null or collected, or when it
        // is not a T.
        if( null == _ownerRef )
            return null;

        return _ownerRef.Target as T;
    }

    public void SetActiveRender( bool isActive )
    {
        _modelManager.SetActiveRender(isActive);

        NsBillboardUIManager.instance.SetEnable( gameObjectType, gameID, isActive );
    }

    public void SetEnableCollision(bool enabled)
    {
        // Collision is enabled only when both requested and allowed by the script. If the script
        // disallows it, the collider stays off whatever is passed.
        _collider.enabled = enabled ? property.isEnableCollision : false;
    }
}
