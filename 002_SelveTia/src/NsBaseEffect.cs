/*
 * Abstract base for controllers that each wrap one effect GameObject. Every hook is a virtual
 * no-op, so a subclass overrides only what it needs, and GetMaxLifeTime reports 0 unless
 * overridden.
 */
using UnityEngine;

/// <summary>
/// NsBaseEffect
/// </summary>
public abstract class NsBaseEffect
{
    protected GameObject _effectObject;

    public NsBaseEffect( GameObject effectObject )
    {
        _effectObject = effectObject;
    }

    public virtual void Initialize( bool isLoop ) {}
    public virtual void Destroy() { }
    public virtual void DeActive() { }
    public virtual void PlayBackTime( float playBackTime, float currTime, bool play = false, bool reStart = true ) { }
    public virtual void Simulate( float deltaTime ) { }
    public virtual void Stop() { }
    public virtual float GetMaxLifeTime() { return 0f; }
}
