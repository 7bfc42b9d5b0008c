/*
 * Runs attack hit detection for one owner object. Each SetCollider call starts a per-frame
 * coroutine, keyed by its order id, that tests the characters in the client object list and their
 * projectiles against a sphere around the owner. Hits pass through OnAttackCollision, which drops
 * some character hits or hands them to an NPC's attack manager; the rest reach the delegates added
 * by RegisterEnterListener. Awake must run before Initialize, and Initialize before SetCollider,
 * because SetCollider reads the owner set by Initialize. Reset kills every running check
 * coroutine, and Deactive also drops the listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsAttackColliderManager : MonoBehaviour
{
    /// <summary>
    /// Signature of the hit callbacks; attacker is the owner or its projectile, victim is the
    /// object that was hit.
    /// </summary>
    public delegate void AttckCollisionEventListener(NsBaseObject attacker, NsBaseObject victim);

    /// <summary>
    /// Pairs one Unity collider with the id returned when that collider was registered for debug
    /// drawing; uint.MaxValue marks "not registered".
    /// </summary>
    struct ColliderInfo
    {
        public Collider collider;
        public uint debugColliderID;

        public void Reset()
        {
            collider = null;
            debugColliderID = uint.MaxValue;
        }
    }

    /// <summary>
    /// Multicast delegate: every registered listener runs on each reported hit, and a listener
    /// added twice runs twice.
    /// </summary>
    private AttckCollisionEventListener _listener;
    private GameObject _colliderObject;
    /// <summary>
    /// Held weakly so this manager does not keep the owner alive; SetCollider does nothing once the
    /// owner is collected.
    /// </summary>
    private System.WeakReference _owner;
    private NsCollider _collider;
    /// <summary>
    /// Indexed by the integer value of ColliderShape, so the Box, Pie and Sphere values must fall
    /// inside 0..2.
    /// </summary>
    private ColliderInfo[] _colliderArray;
    private bool _isEnabled;
    /// <summary>
    /// Running check coroutines keyed by attack order id, so Reset can kill every one of them.
    /// </summary>
    private Dictionary<uint, System.Collections.Generic.IEnumerator<float>> _coroutineList;

    public GameObject colliderObject { get { return _colliderObject; } }
    public bool isEnabled { get { return _isEnabled; } }

    void Awake()
    {
        // The collider object is created once per manager and parented under it; on a failed load
        // the component disables itself and the fields stay unset.
        GameObject prefab = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>("Prefab/Collider/colliderPrefab", NsBundleInfo.PrefabCollider);
        _colliderObject = NsResourceManager.InstantiateDontDestroy<GameObject>(prefab);
        if (null == _colliderObject)
        {
            NsLog.Error("Cannot Load attackCollider1");
            this.enabled = false;
            return;
        }

        _isEnabled = false;

        // Starts hidden; nothing here turns it back on.
        _colliderObject.SetActive(false);
      
        // worldPositionStays false keeps the prefab's local position, rotation and scale relative
        // to this object.
        _colliderObject.transform.SetParent(this.gameObject.transform, false);
        _collider = _colliderObject.GetComponent<NsCollider>();
        _colliderArray = new ColliderInfo[3];

        for (int i = 0; i < _colliderArray.Length; ++i)
        {
            _colliderArray[i] = new ColliderInfo();
            _colliderArray[i].Reset();
        }

        // Pie and Sphere share the same sphere collider, so changing one entry's collider changes
        // the other.
        _colliderArray[(int)ColliderShape.Box].collider = _collider.GetBoxCollider();
        _colliderArray[(int)ColliderShape.Pie].collider = _collider.GetSphereCollider();
        _colliderArray[(int)ColliderShape.Sphere].collider = _collider.GetSphereCollider();

        _coroutineList = new Dictionary<uint, System.Collections.Generic.IEnumerator<float>>();
    }

    void OnDestroy()
    {
        Deactive();

        for (int i = 0; i < _colliderArray.Length; ++i)
        {
            // Unregisters the debug shapes added in Initialize before the collider object is
            // destroyed.
            NsSingletonManaged<NsDebugInfoManager>.instance.RemoveDebugCollider(_colliderArray[i].debugColliderID);
        }
        GameObject.DestroyImmediate(_colliderObject);
    }

    /// <summary>
    /// Reset plus dropping every listener, so no later hit reaches old subscribers.
    /// </summary>
    public void Deactive()
    {
        Reset();
        _listener = null;
    }

    /// <summary>
    /// Stops all hit checks: disables the colliders, hides the object, kills every coroutine and
    /// clears the map so the same order ids can be used again.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < _colliderArray.Length; ++i)
        {
            _colliderArray[i].collider.enabled = false;
        }
        _isEnabled = false;
        if (null != _colliderObject) _colliderObject.SetActive(false);

        foreach (var item in _coroutineList)
        {
            NsCoroutine.KillCoroutine(item.Value);
        }

        _coroutineList.Clear();
    }

    /// <summary>
    /// Binds the manager to its owner; canPassingThrough turns every collider into a trigger.
    /// </summary>
    public void Initialize(NsBaseObject owner, bool canPassingThrough = false)
    {
        _owner = new System.WeakReference(owner);
        // The shared collider carries the owner's game id.
        _collider.id = (uint)owner.gameID;
        for (int i = 0; i < _colliderArray.Length; ++i)
        {
            _colliderArray[i].collider.isTrigger = canPassingThrough;
            DrawColliderShape shape = NsColliderUtil.GetDrawColliderShape((ColliderShape)i);
            // Each array slot gets its own debug entry even though Pie and Sphere point at the
            // same collider.
            _colliderArray[i].debugColliderID = NsSingletonManaged<NsDebugInfoManager>.instance.AddDebugColliderInfo(_collider, true, _colliderArray[i].collider, shape, ColorType.attack);
        }
    }

    public void RegisterEnterListener(AttckCollisionEventListener listener)
    {
        _listener += listener;
    }

    /// <summary>
    /// Starts a new hit check for one attack; orderId must not already be running, since
    /// Dictionary.Add throws on a duplicate key until Reset clears the map.
    /// </summary>
    public void SetCollider(uint orderId, float radius, Vector3 offset, bool isCheckDuplicate = true)
    {
        // The owner may have been collected through the weak reference; then no check starts.
        NsBaseObject attacker = (NsBaseObject)_owner.Target;
        if (null == attacker) return;

        System.Collections.Generic.IEnumerator<float> coroutine = NsCoroutine.RunCoroutine(UpdateCheckCollision(attacker, orderId, radius, offset, isCheckDuplicate));
        _coroutineList.Add(orderId, coroutine);
        // Marks hit checking active; only Reset sets it back to false.
        _isEnabled = true;
    }

    /// <summary>
    /// 충돌 체크 코루틴
    /// </summary>
    /// <param name="attacker">충돌 체크를 하는 coroutine의 주체가 되는 객체</param>
    IEnumerator<float> UpdateCheckCollision(NsBaseObject attacker, uint orderId, float radius, Vector3 offset, bool isCheckDuplicate)
    {
        // Local to this coroutine, so each order id has its own set of already-hit game ids;
        // characters and projectiles share the same list.
        List<uint> alreadyCollidedList = new List<uint>();

        // Runs until killed by Reset, checking once per frame at the yield below.
        while (true)
        {
            // 캐릭터 몬스터 NPC 충돌 체크
            for (int i = 0; i < NsSingletonManaged<NsClientObjectManager>.instance.characterList.Count; ++i)
            {
                NsCharacterObject victim = NsSingletonManaged<NsClientObjectManager>.instance.characterList[i];
                // Skipping the attacker's own character also skips that character's projectiles,
                // because the projectile loop sits inside this iteration.
                if (victim.gameID == attacker.gameID ) continue;

                // The victim's radius comes from its col_radius property, while projectiles use
                // the x of their first collider info.
                if (CheckTarget(attacker, victim, radius, victim.property.col_radius, offset, alreadyCollidedList))
                {
                    OnAttackCollision(attacker, victim, orderId, isCheckDuplicate);
                    // With isCheckDuplicate false nothing is recorded, so the same victim is
                    // reported again on every frame it stays in range.
                    if (isCheckDuplicate) alreadyCollidedList.Add((uint)victim.gameID);
                }

                // 프로젝틸 충돌 체크
                for (int j = 0; j < victim.projectileManager.projectileList.Count; ++j)
                {
                    NsProjectileObject projTarget = victim.projectileManager.projectileList[j];
                    if (projTarget.gameID == attacker.gameID) continue;

                    if(CheckTarget(attacker, projTarget, radius, projTarget.property.colliderInfo0.x, offset, alreadyCollidedList ))
                    {
                        OnAttackCollision(attacker, projTarget, orderId, isCheckDuplicate);
                        if (isCheckDuplicate) alreadyCollidedList.Add((uint)projTarget.gameID);
                    }
                }
            }
            yield return 0.0f;

        }
    }

    /// <summary>
    /// 두 충돌체(구)의 충돌 여부 체크
    /// </summary>
    /// <param name="attackerRadius">충돌체크 시작한 객체의 충돌체 반지름</param>
    /// <param name="targetRadius">충돌체크 대상의 충돌체 반지름</param>
    bool CheckTarget(NsBaseObject attacker, NsBaseObject victim, float attackerRadius, float targetRadius, Vector3 offset, List<uint> alreadyCollidedList)
    {
        // Same-team objects never hit each other; victims already hit under this order id are
        // skipped.
        if (attacker.teamType == victim.teamType) return false;
        if (alreadyCollidedList.Contains((uint)victim.gameID)) return false;

        //////////////// 해당 좌표
        Vector3 attackerPos = attacker.position - victim.position - offset;

        /// 두개의 충돌체들의 반지름의 합
        float newRadius = targetRadius + attackerRadius;
        // Squared sum compared with the squared distance avoids a square root. Example: radii 1
        // and 0.5 give 2.25, and a relative position of (1.2, 0, 0.9) has sqrMagnitude 1.44 + 0.81
        // = 2.25, so it counts as a hit.
        newRadius *= newRadius;

        /// 두개의 충돌체들의 거리 <= 두개의 충돌체들의 반지름의 합
        return (attackerPos.sqrMagnitude <= newRadius);
    }

    /// <summary>
    /// Filters a detected hit before it reaches the listeners; projectile victims skip every check
    /// below.
    /// </summary>
    void OnAttackCollision(NsBaseObject attacker, NsBaseObject victim, uint attackOrderId, bool isCheckDuplicate)
    {
        if (victim.gameObjectType == GameObjectType.Character || victim.gameObjectType == GameObjectType.NPC)
        {
            NsCharacterObject gameObjVictim = (NsCharacterObject)victim;
            GameObjectState victimState = gameObjVictim.stateManager.GetCurrStateType();

            /// if victim's state is already dead or respawning position you understand nothing happen.
            /// if whatever you hit me in that position, we cannot change dead or respawning. (Because already we are dead or respawning position!)
            if (victimState == GameObjectState.DEAD || victimState == GameObjectState.RESPAWN) return;

            // Later steps use the current scene as a play scene.
            NsPlayScene playScene = NsSingletonBehaviour<NsSceneManager>.instance.curScene as NsPlayScene;

            // Hits on the local player's character are ignored during boss command mode, or when
            // the last timing result succeeded and the attacker is not a projectile.
            if (gameObjVictim.isMycharacter == true)
            {
                /// 보스 무방비 모드인 경우, 내 캐릭터는 공격 받으면 그냥 리턴 시킨다. DamageWithResult()로 들어가지 않게!
                if (playScene.isBossCommandMode == true)
                    return;

                // crazy모드 일 때 몬스터 콜라이더 콜백을 무시해서 animation event를 실행하도록 한다.(_hitState = HitState.Attacked시킨다.)
                NsTimingResultScript lastResult = playScene.GetLastTimingResult();
                if (lastResult != null)
                {
                    if (lastResult.isSuccess && attacker.gameObjectType != GameObjectType.Projectile)
                        return;
                }
            }

            // While attack timing is enabled for this order id, an NPC or projectile hit is stored
            // on the NPC's attack manager instead of reaching the listeners; a projectile's owner
            // is cast to the NPC type.
            if (attacker.gameObjectType == GameObjectType.NPC
                || attacker.gameObjectType == GameObjectType.Projectile)
            {
                if (playScene.IsAttackTimingEnabled(attackOrderId) == true)
                {
                    NsNPCObject teamNpc = null;
                    if (attacker.gameObjectType == GameObjectType.NPC)
                    {
                        teamNpc = (NsNPCObject)attacker;
                    }
                    else
                    {
                        teamNpc = (NsNPCObject)((NsProjectileObject)attacker).owner;
                    }

                    teamNpc.attackManager.SetSaveLastCollision(attackOrderId, attacker.gameID, victim.gameID);
                    return;
                }
            }

        }

        // Reached by projectile victims and by character victims that pass the checks above.
        ProcessCollisionListener(attacker, victim);
    }

    /// <summary>
    ///  충돌하여 오너객체로 전달하는 함수
    /// </summary>
    /// <remarks> 핵심 충돌 처리 로직 </remarks>
    public void ProcessCollisionListener(NsBaseObject attacker, NsBaseObject victim)
    {
        // Also public so other code can report a hit to the same listeners directly.
        if (_listener != null) _listener(attacker, victim);
    }
}
