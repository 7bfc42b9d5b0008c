/*
 * Singleton that owns every live effect. LaunchEffect reads an effect script by index, takes a
 * pooled GameObject from the client object manager, wraps it in an NsEffectObject and adds it to
 * _effectList. Each frame, Update ticks every effect's timer and releases the effects whose time
 * is over. Most other methods select effects by owner gameID and script index, then stop, show,
 * reparent or remove them. DeActive is the usual removal path; RemoveEffectSmooth instead takes an
 * effect off the list at once and releases it after its longest particle lifetime.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NsEffectManager 
/// </summary>
public class NsEffectManager : NsSingletonBehaviour<NsEffectManager>
{
    /// <summary>
    /// Effects currently live. An object taken from the pool must go back with its script's
    /// prefabName.
    /// </summary>
    private List<NsEffectObject> _effectList;
    /// <summary>
    /// Handle of the most recently started smooth-removal coroutine; Destroy kills it.
    /// </summary>
    private IEnumerator<float> _coroutineRemove;


    private void Awake()
    {
        _effectList = new List<NsEffectObject>();
    }

    private void Update()
    {
        // The index advances only when nothing was removed, because DeActive removes the current
        // entry and shifts the later ones down. For example, with three effects where the first
        // expires, the former second entry is checked next at index 0.
        int i = 0;
        while(i < _effectList.Count)
        {
            // Only while time is slowed below 1 are effects flagged as unaffected by time scale
            // also advanced by the unscaled frame delta.
            if(Time.timeScale < 1f && _effectList[i].property.isUnaffectedByTimeScale)
                _effectList[i].effect.Simulate( Time.unscaledDeltaTime );
            
            // A true result from the timer ends the effect.
            if (_effectList[i].timer.Update())
            {
                DeActive(_effectList[i]); // remove
            }
            else
            {
                i++;
            }
        }
    }
    

    /// <summary>
    /// Kills the pending smooth-removal coroutine, deactivates every listed effect and returns its
    /// object to the pool, then empties the list.
    /// </summary>
    public void Destroy()
    {
        NsCoroutine.KillCoroutine( _coroutineRemove );

        for (int i = 0; i < _effectList.Count; i++)
        {
            NsEffectObject effect = _effectList[i];
            if (null == effect)
                continue;

            effect.DeActive();
            NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject( effect.property.prefabName, effect.gameObject );
        }
        _effectList.Clear();
    }


    /// <summary>
    /// Empties the list without deactivating any effect or returning its object to the pool.
    /// </summary>
    public void Clear()
    {
        _effectList.Clear();
    }


    public void LaunchEffect( int index, NsBaseObject owner, bool alwaysShow = false )
    {
        // A zero position places the effect at the owner, or at its attach node, plus the script's
        // offsets.
        LaunchEffect( index, Vector3.zero, owner, alwaysShow );
    }

    public void LaunchEffect(NsTagEventInfo tagEvent, NsBaseObject owner, bool alwaysShow = false )
    {
        // The tag's intParameter is the effect script index.
        LaunchEffect( tagEvent.intParameter, Vector3.zero, owner, alwaysShow );
    }

    // owner가 널일경우
    public void LaunchEffect( int index, Vector3 position, bool alwaysShow = false )
    {
        // With no owner transform added, position is used as the world position.
        LaunchEffect( index, position, null, alwaysShow );
    }

    /// <summary>
    /// 이펙트 실행
    /// </summary>
    /// <remarks>
    /// owner가 Null이고 노드가 정해져 있는 경우 로그
    /// </remarks>
    private void LaunchEffect( int index, Vector3 position, NsBaseObject owner, bool alwaysShow = false )
    {
        // An unknown index returns silently.
        NsEffectScript script = NsSingletonManaged<NsScriptManager>.instance.GetEffectScript( index );
        if (null == script)
            return;

        // A looping effect runs at most once per owner and index, so a second request is ignored
        // while one is live. Non-looping effects, and effects without an owner, can stack.
        if(true == script.isLoop && null != owner && null != _effectList.Find( ef=> { return ef.ownerID == owner.gameID && ef.property.index == index; } ))
            return;

        if (null == script.prefabName)
        {
            NsLog.Error( "[LaunchEffect] prefabName is null, effect script index : {0} name : {1} ", script.index, script.name );
            return;
        }

        GameObject effectObject = NsSingletonManaged<NsClientObjectManager>.instance.AllocGameObject( script.prefabName );
        // If the pool yields no object, the launch is dropped without a log.
        if (null == effectObject)
            return;

        // The components are collected on each launch and handed to NsEffectObject, which builds
        // its effect controller from them.
        ParticleSystem[] particles = effectObject.GetComponentsInChildren<ParticleSystem>();
        ParticleEmitter[] legacyParticles = effectObject.GetComponentsInChildren<ParticleEmitter>();
        NsEffectBehaviour[] behaviours = effectObject.GetComponentsInChildren<NsEffectBehaviour>();

        // TransformCharacter 처리를 위해 부모가 정해져 있는 이펙트는 이곳에서 세팅될 수 없다.
        // 라인툴을 위해 세팅하지 않는다.
        effectObject.SetActive( false );

        NsEffectObject effect = effectObject.GetComponent<NsEffectObject>();
        // The component is reused if the object already has one; otherwise it is added.
        if (null == effect)
            effect = effectObject.AddComponent<NsEffectObject>();

        // Initialize fails, for example, for a non-looping script with zero lifetime and no owner
        // animation manager. In that case the object is reset and returned to the pool, and
        // DeActive's Remove finds nothing to remove.
        if (false == effect.Initialize( script, owner, particles, legacyParticles, behaviours, position ))
        {
            DeActive(effect);
            return;
        }

        // alwaysShow forces the effect visible; otherwise CheckStartActive decides from the owner.
        bool isActive = alwaysShow;
        if(false == alwaysShow)
            isActive = effect.CheckStartActive( owner );

        effect.SetActive( isActive );

        // The effect is listed even when it starts inactive, so Update still ticks its timer.
        _effectList.Add( effect );
    }

    public void TransformCharacter(
        GameObject transTarget,
        int id
        )
    {
        // Only the owner's attached effects move to the new parent.
        List<NsEffectObject> effectList = _effectList.FindAll( effect => { return effect.ownerID == id && effect.property.isAttach; } );

        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].TransformCharacter( transTarget );
        }
    }

    // 갖고 있는 이펙트 이펙트 삭제
    public void RemoveEffect( int index, int id )
    {
        // Every matching instance is removed, since non-looping effects can repeat. The matches
        // are copied with FindAll first because DeActive changes _effectList during the loop.
        List<NsEffectObject> effectList = _effectList.FindAll( effect => { return effect.ownerID == id && effect.property.index == index; } );

        for (int i = 0; i < effectList.Count; i++)
        {
            DeActive( effectList[i] );
        }
    }

    // 갖고 있는 것 포함 자식들의 이펙트까지 모두 삭제
    public void RemoveEffectAllByOwnerId( int id )
    {
        // Matches on ownerID alone, whatever the index.
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
        {
            return effect.ownerID == id;
        } );

        for (int i = 0; i < effectList.Count; i++)
        {
            DeActive( effectList[i] );
        }
    }

    public void RemoveAttachNodeEffect( int id )
    {
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
        {
            // Only the effects placed on a named attach node are removed.
            return effect.ownerID == id && false == string.IsNullOrEmpty(effect.property.attachNodeName);
        } );

        for (int i = 0; i < effectList.Count; i++)
        {
            DeActive( effectList[i] );
        }
    }

    // 부드럽게 지우기, 기본값: 멈추고 주어진 시간 후
    public void RemoveEffectSmooth( int index, int id )
    {
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
        {
            return effect.ownerID == id && effect.property.index == index;
        } );

        for (int i = 0; i < effectList.Count; i++)
        {
            // The effect leaves the list at once, so Update's timer can no longer end it. The
            // coroutine then stops emission, waits for the longest particle lifetime and returns
            // the object to the pool. For example, start lifetimes of 1.5 and 2 give a 2 second
            // wait; trail effects report 0.
            NsEffectObject target = effectList[i];
            _effectList.Remove( target );
            _coroutineRemove = NsCoroutine.RunCoroutine( UpdateRemoveSmooth( target, target.GetMaxLifeTime() ) );
        }
    }

    private IEnumerator<float> UpdateRemoveSmooth( NsEffectObject target, float time )
    {
        target.Stop();

        yield return NsCoroutine.WaitForSeconds( time );
        
        target.DeActive();
        NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject( target.property.prefabName, target.gameObject );
    }

    /// <summary>
    /// Resets the effect's transform and controller, removes it from the list and returns its
    /// object to the pool under its prefab name. Null is ignored.
    /// </summary>
    public void DeActive( NsEffectObject target )
    {
        if (null == target)
            return;

        target.DeActive();
        _effectList.Remove( target );
        NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject( target.property.prefabName, target.gameObject );
    }

    /// <summary>
    /// 하나의 이펙트 중지
    /// </summary>
    public void Stop( int index, int id )
    {
        // Stopped effects stay listed, so Update's timer still decides when they are removed.
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
         {
             return effect.ownerID == id && effect.property.index == index;
         } );

        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].Stop();
        }
    }

    public void OnDamage(int attackerID)
    {
        // Only the attacker's effects that are not hidden by fog of war are considered. Enable
        // acts only on those that are currently inactive.
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
         {
             return ( false == effect.IsHideOnFOW && effect.ownerID == attackerID );
         } );

        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].Enable();
        }
    }

    public void SetFogOfWarVisible(int id, bool isHideOnFOW)
    {
        // Only the hide flag of attached effects is recorded; their visibility is not changed
        // here.
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
         {
             return effect.ownerID == id && effect.property.isAttach;
         } );

        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].SetFogOfWarVisible( isHideOnFOW );
        }
    }

    // LongTime이펙트 중지
    public void RemoveLoopingEffect(int id, int index)
    {
        // Like RemoveEffect but limited to looping instances. The arguments are (id, index), the
        // reverse of RemoveEffect.
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
         {
             return effect.isLoop && effect.ownerID == id && effect.property.index == index;
         } );

        for (int i = 0; i < effectList.Count; i++)
        {
            DeActive( effectList[i] );
        }
    }

    /// <summary>
    /// 이펙트의 투명도 설정
    /// </summary>
    public void SetAlpha( int id, int index, float alpha )
    {
        List<NsEffectObject> effectList = _effectList.FindAll( effect =>
         {
             return effect.ownerID == id && effect.property.index == index;
         } );

        for (int i = 0; i < effectList.Count; i++)
        {
            // Alpha acts only as on/off: any value above 0 shows the effect fully and 0 or below
            // hides it. For example, 0.3 shows it.
            bool isActive = ( 0 < alpha ? true : false );
            effectList[i].SetActive( isActive );
        }
    }
}
