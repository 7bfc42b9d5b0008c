/*
 * Routes animation tag events for an owner object. Effect tags launch the effect indexed by
 * intParameter, effect-end tags remove that effect from the owner's gameID, sfx tags play the
 * sound named by strParameter, and aniEnd does nothing.
 */
using UnityEngine;

/// <summary>
/// NsEffectEventHandler
/// </summary>
public class NsEffectEventHandler
{
    public static void OnTagEvent( GameObject owner, NsTagEventInfo tagEvent )
    {
        switch (tagEvent.tagParameter)
        {
            case AnimationTag.effect: // effect
                {
                    // Here a missing NsBaseObject is passed on as null, so the effect launches
                    // without an owner and is placed from the world origin plus the script's
                    // offsets.
                    NsBaseObject baseObject = owner.GetComponent<NsBaseObject>();
                    NsEffectManager.instance.LaunchEffect( tagEvent, baseObject );
                    break;
                }
            case AnimationTag.effect_end: // effect end
                {
                    NsBaseObject baseObject = owner.GetComponent<NsBaseObject>();
                    if(null == baseObject)
                        return;

                    NsEffectManager.instance.RemoveEffect( tagEvent.intParameter, baseObject.gameID );
                }
                break;
            case AnimationTag.sfx: // sfx
                {
                    // An empty sound name is skipped.
                    if (0 == tagEvent.strParameter.Length)
                        return;
                    
                    NsAudioManager.instance.PlaySFX( tagEvent.strParameter, 1f );
                }
                break;
            
            // 아직 따로 처리할 hit이벤트, 플레이백 이벤트가 없음
            case AnimationTag.aniEnd: // 애니메이션이 끝났을 때, 다음 애니메이션을 재생할 때 등등
                break;
        }
    }
}
