/*
 * Turns a map object into a collider and forwards Unity's enter and exit contacts to registered
 * listeners, tagged with its uint id. InitializeOnAwake disables every Collider on the object, so
 * it stays inert until one of the Initialize methods configures it as a box, a scaled visible box
 * or a sphere. Those methods also re-enable the colliders. Offline, InitializeOnAwake also adds a
 * kinematic Rigidbody without gravity, so Unity reports this object's contacts. Trigger and
 * collision callbacks both feed the same two listener chains.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class NsCollider : NsBaseObject
{
    //--------------------------------------------------------------------
    // delegate
    public delegate void CollisionEventListener(uint uniqueId, Collider coll);

    //--------------------------------------------------------------------
    // property
    public uint id
    {
        get
        {
            return _id;
        }

        set
        {
            _id = value;
        }
    }

    //------------------------------------------------------------------------------
    // Desc : 초기화
    //------------------------------------------------------------------------------
    public override void InitializeOnAwake()
    {
        // This type lets DeallocBaseObject take the default branch, which returns the object under
        // the caller's path.
        _gameObjectType = GameObjectType.Collider;

        // Colliders start disabled. Only InitializeBox, InitializeVisibleBox or InitializeSphere
        // turns them on.
        Collider[] colliders = GetComponents<Collider>();
        foreach( Collider colliderComponent in colliders )
        {
            colliderComponent.enabled = false;
        }

        // 로컬용 킨매틱 리지드바디 설정
        if( !NsSingletonBehaviour<NsMainScript>.instance._isOnline )
        {
            // Unity needs a Rigidbody on one side of a contact to raise trigger and collision
            // callbacks. A kinematic one lets this object report contacts without being moved by
            // physics.
            Rigidbody r = gameObject.AddComponent<Rigidbody>();
            r.useGravity = false;
            r.isKinematic = true;
        }
    }

    //------------------------------------------------------------------------------
    // Desc : 파괴
    //------------------------------------------------------------------------------
    public override void Destroy()
    {
        base.Destroy();
    }

    //------------------------------------------------------------------------------
    // Desc : 비활성화
    //------------------------------------------------------------------------------
    public override void Deactive()
    {
        base.Deactive();
    }

    //------------------------------------------------------------------------------
    public void RegisterEnterListener(CollisionEventListener listener)
    {
        // Listeners are combined into a multicast delegate. Registering the same method twice
        // makes it run twice per event, and nothing in this class ever unregisters a listener.
        _enterListeners += listener;
    }

    //------------------------------------------------------------------------------
    public void RegisterExitListener(CollisionEventListener listener)
    {
        _exitListeners += listener;
    }


    //------------------------------------------------------------------------------
    // Desc : 충돌체크
    //------------------------------------------------------------------------------
    void OnTriggerEnter(Collider collider)
    {
        // The null check covers the online case, where no listeners are registered.
        if (_enterListeners != null)
        {
            _enterListeners(_id, collider);
        }
    }

    //------------------------------------------------------------------------------
    void OnTriggerExit(Collider collider)
    {
        if (_exitListeners != null)
        {
            _exitListeners(_id, collider);
        }
    }

    //------------------------------------------------------------------------------
    void OnCollisionEnter(Collision collision)
    {
        // Solid colliders, such as Wall or SimpleGround, report here through the same enter chain
        // as triggers, passing the other object's collider.
        if (_enterListeners != null)
        {
            _enterListeners(_id, collision.collider);
        }
    }

    //------------------------------------------------------------------------------
    void OnCollisionExit(Collision collision)
    {
        if (_exitListeners != null)
        {
            _exitListeners(_id, collision.collider);
        }
    }

    //------------------------------------------------------------------------------
    public void InitializeBox(uint id, bool isTrigger, Vector3 pos, Vector3 center, Vector3 size, float angleY, TeamType team)
    {
        // The id is stored twice: as the uint used in callbacks and as the int gameID. For
        // example, id 7 gives gameID 7.
        _id         = id;
        _gameID     = (int)id;
        _teamType   = team;

        // Unity's Quaternion.AngleAxis takes degrees, so angleY rotates the object about world up
        // by that many degrees.
        transform.rotation  = Quaternion.AngleAxis(angleY, Vector3.up);
        transform.position  = pos;

        BoxCollider boxCollider = GetComponent<BoxCollider>();
        boxCollider.center      = center;
        boxCollider.size        = size;
        boxCollider.isTrigger   = isTrigger;
        boxCollider.enabled     = true;
    }


    //------------------------------------------------------------------------------
    public void InitializeVisibleBox(uint id, bool isTrigger, Vector3 pos, Vector3 size, float angleY, TeamType team)
    {
        _id = id;
        _gameID = (int)id;
        _teamType = team;

        transform.rotation = Quaternion.AngleAxis(angleY, Vector3.up);
        transform.position = pos;
        // Here size scales the whole transform, so the attached colliders keep their own local
        // size and grow with the object.
        transform.localScale = size;


        // All colliders on the object receive the same isTrigger value and are enabled.
        Collider[] colliders = GetComponents<Collider>();
        foreach ( Collider collider in colliders)
        {
            collider.isTrigger = isTrigger;
            collider.enabled = true;
        }
    }


    //------------------------------------------------------------------------------
    public void InitializeSphere(uint id, bool isTrigger, Vector3 pos, Vector3 center, float radius, TeamType team)
    {
        _id         = id;
        _gameID     = (int)id;
        _teamType   = team;

        // Only the position is set here. The sphere keeps whatever rotation the transform already
        // has.
        transform.position  = pos;

        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        sphereCollider.center       = center;
        sphereCollider.radius       = radius;
        sphereCollider.isTrigger    = isTrigger;
        sphereCollider.enabled      = true;
    }

    /// <summary>
    /// These getters call GetComponent on each use. They return null if the prefab lacks that
    /// collider type.
    /// </summary>
    public BoxCollider GetBoxCollider()
    {
        return GetComponent<BoxCollider>();
    }

    public SphereCollider GetSphereCollider()
    {
        return GetComponent<SphereCollider>();
    }

    //--------------------------------------------------------------------
    protected uint _id;

    //--------------------------------------------------------------------
    CollisionEventListener _enterListeners;
    /// <summary>
    /// These fields hold the combined listeners. Each stays null until its first registration.
    /// </summary>
    CollisionEventListener _exitListeners;
}
