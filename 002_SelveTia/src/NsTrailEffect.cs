/*
 * Controller for trail effects. It finds the NsXWeaponTrail under the object when built and
 * destroys that component immediately when the effect object is destroyed; the other hooks do
 * nothing.
 */
using UnityEngine;

/// <summary>
/// NsTrailEffect
/// </summary>
public class NsTrailEffect : NsBaseEffect
{
    private NsXWeaponTrail _trail;

    public NsTrailEffect( GameObject effectObject )
        : base( effectObject )
    {
        // Activated briefly so the trail component can be found among the children, then left
        // inactive.
        _effectObject.SetActive( true );
        _trail = _effectObject.GetComponentInChildren<NsXWeaponTrail>();
        _effectObject.SetActive( false );
    }

    public override void Destroy()
    {
        GameObject.DestroyImmediate( _trail );
    }

    public override void DeActive() { }

    public override void PlayBackTime( float playBackTime, float currTime, bool play = false, bool reStart = true )
    {

    }
}
