using UnityEngine;
using System.Collections;

/// <summary>
/// 이펙트를 담당하는 부분인데 destroyTime을 사용해서 빠르게 이펙트를 조절
/// 애니메이션 당기는 작업
/// </summary>
public class NsMainTainEffectHelper : MonoBehaviour 
{
    [SerializeField] private float _destroyTime;
    private bool _isLive;
    private System.WeakReference _ownerRef;

    public bool isLive { get { return _isLive; } }

    /// <summary>
    /// The owner is held weakly, so this reads null once the owner has been collected.
    /// </summary>
    public NsBaseObject _owner 
    { 
        get { return _ownerRef == null ? null : _ownerRef.Target as NsBaseObject; }
        set { _ownerRef = new System.WeakReference(value); }
    }

    public void Initialize()
    {
        _isLive = true;
    }

    public void Set(NsBaseObject owner)
    {
        _owner = owner;
        StartCoroutine(UpdateTime());
    }

    /// <summary>
    /// After _destroyTime seconds the effect is marked dead. If the owner is a projectile, it is
    /// also asked to check whether it should be removed.
    /// </summary>
    IEnumerator UpdateTime()
    {
        yield return new WaitForSeconds(_destroyTime);
        _isLive = false;
        //설정한 타임이 지나면 사라지면서 불릿 프로젝트 타일들 사라지게 만드는 역할
        if (_owner is NsProjectileObject)
        {
            var proj = _owner as NsProjectileObject;
            proj.CheckRemove();
        }
    }
}
