using System;
using UnityEngine;

/// <summary>
/// 오브젝트 스테이트 클래스
/// </summary>
public class NsObjectBaseState<T>
    where T : NsBaseObject, new()
{
    /// <summary>
    /// A weak reference, so the state does not keep its owner alive; _owner is null once the owner
    /// is collected.
    /// </summary>
    protected readonly WeakReference _ownerRaw = null;

    protected T _owner
    {
        get 
        {
            if (null == _ownerRaw)
            {
                return null;
            }

            return _ownerRaw.Target as T;
        }

        private set
        {
        }
    }

    /// <summary>
    /// 오너
    /// </summary>
    public T owner
    {
        get { return _owner; }
    }

    /// <summary>
    /// 스테이트 타입
    /// </summary>
    public readonly GameObjectState stateType;

    /// <summary>
    /// The type must be unique within its manager, since lookups go by stateType.
    /// </summary>
    public NsObjectBaseState(T owner, GameObjectState type)
    {
        _ownerRaw = new WeakReference(owner);
        stateType = type;
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    /// <param name="data">data가 있으면 스테이트 별로 요구하는 데이터를 넘겨줍니다.</param>
    /// <returns>진입 성공 여부 입니다.</returns>
    public virtual bool Enter(object data)
    {
        return true;
    }

    /// <summary>
    /// 상태를 빠져나갈 때 호출됩니다.
    /// </summary>
    public virtual void Exit()
    {
    }

    /// <summary>
    /// 업데이트 호출됩니다.
    /// </summary>
    public virtual void Update()
    {
    }

    /// <summary>
    /// 태그 이벤트 시 호출됩니다.
    /// </summary>
    /// <param name="tagEvent">태그 이벤트 정보입니다.</param>
    public virtual void OnTagEvent(NsTagEventInfo tagEvent)
    {
    }
}
