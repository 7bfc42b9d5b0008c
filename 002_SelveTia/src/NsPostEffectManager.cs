/*
 * Adds, toggles and removes post-processing components on a camera by effect type. _library maps
 * each type to its component class. _attached keeps weak references to the components this manager
 * added, so later calls can switch them on or off and return them. A camera component must be
 * attached with AttachEffect before SetActive or GetEffect can find it.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 후 처리 관련 클래스 
/// </summary>
public class NsPostEffectManager : NsSingletonManaged<NsPostEffectManager>
{
    //이펙트 목록과 클래스 타입
    private Dictionary<NsPostEffectType, System.Type> _library = new Dictionary<NsPostEffectType, System.Type>();

    //오브젝트 단위의 이펙트 관리
    private Dictionary<NsPostEffectType, System.WeakReference> _attached = new Dictionary<NsPostEffectType, System.WeakReference>();

    #region Construct
    public NsPostEffectManager()
    {
        // Only these two types can be attached; other types are ignored by the attach and detach
        // methods.
        _library.Add(NsPostEffectType.GrayScale, typeof(NsGrayscaleEffect)); //목록에 추가
        _library.Add(NsPostEffectType.MotionBlur, typeof(NsMotionBlur));
    }
    #endregion

    #region Attach - 단위 별 포스트 효과
    public void AttachEffect(NsPostEffectType name, Camera mainCamera, bool isActive)
	{
        if (null == mainCamera)
            return;
        
	    //System.Type 가져오기
		if(_library.TryGetValue(name, out System.Type classType))
		{
            var comp = mainCamera.gameObject.AddComponent(classType) as Behaviour; //컨퍼넌트 추가
            comp.enabled = isActive;
            // Attaching the same type twice without detaching throws, because Dictionary.Add
            // rejects a duplicate key.
            _attached.Add(name, new System.WeakReference(comp));
        }
	}

    //효과 제거
    public void DettachEffect(NsPostEffectType name, Camera mainCamera)
    {
        if (null == mainCamera)
            return;

        if (_library.TryGetValue(name, out System.Type classType))
        {
            Object.DestroyImmediate(mainCamera.gameObject.GetComponent(classType));
        }
        // The entry is dropped even when the type is not in the library or no component was found.
        _attached.Remove(name);
    }
    //묻지마 효과 모두 차단
    public void DettachAllEffect()
    {
        // 초기화 되기 전에 리스트 작업이 이루어 진다. 이놈은 꼭 해줘야 한다.
        _attached.Clear();
    }

    //묻지마 효과 모두 차단
    public void DettachAllEffect(Camera mainCamera)
    {
        if (null == mainCamera)
            return;

        // Removes one component of each library type from the camera, whether or not this manager
        // added it.
        foreach(var pair in _library)
        {
           Object.DestroyImmediate(mainCamera.gameObject.GetComponent(pair.Value));
        }

        _attached.Clear();
    }

    public void SetActive(NsPostEffectType name, bool isActive)
    {
        if(_attached.TryGetValue(name, out System.WeakReference comp))
        {
            // A collected component makes the call do nothing.
            if (comp.Target == null)
                return;

            var behaviour = comp.Target as Behaviour;
            behaviour.enabled = isActive;
        }
    }

    public NsPostEffectBase GetEffect(NsPostEffectType type)
    {
        _attached.TryGetValue(type, out System.WeakReference value);
        // Returns null when the type was never attached, its component was collected, or the
        // component is not an NsPostEffectBase.
        return value == null ? null : value.Target as NsPostEffectBase;
    }

    #endregion

    #region Singleton
    /// <summary>
    /// Only the type map is cleared; attached references stay until they are detached.
    /// </summary>
    public void Destroy()
    {
        _library.Clear(); //모든 리스트 제거
    }
    #endregion
}
