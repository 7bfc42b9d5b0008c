/*
 * Effect controller for an object animated by an Animator, used only for scrubbing. PlayBackTime
 * restarts the current state and advances it by the given seconds; Simulate and Destroy do
 * nothing.
 */
using UnityEngine;

/// <summary>
/// NsMeshEffect
/// </summary>
public class NsMeshEffect : NsBaseEffect
{
    private Animator _animation;

    public NsMeshEffect( GameObject effectObject ) 
        : base( effectObject )
    {
        // Activated briefly so that GetComponentInChildren, which skips inactive objects, can find
        // the Animator; the object is then left inactive.
        _effectObject.SetActive( true );
        _animation = _effectObject.GetComponentInChildren<Animator>();
        _effectObject.SetActive( false );
    }

    public override void Destroy() { }

    public override void PlayBackTime( float playBackTime, float currTime, bool play = false, bool reStart = true )
    {
        if (null != _animation)
        {
            _animation.Play( _animation.GetCurrentAnimatorStateInfo( 0 ).fullPathHash, 0, 0f );
            _animation.Update( playBackTime );
        }
    }

    public override void Simulate( float unscaledDeltaTime )
    {
        
    }
}
