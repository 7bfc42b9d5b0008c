/*
 * Abstract component for one AI routine run for an owner character against the player: subclasses
 * must implement Process, which returns an int state, while OnEnter and OnExit are empty unless
 * overridden.
 */
using UnityEngine;

public abstract class FFAiFunctor : MonoBehaviour
{
    public const int PROCESS_RETURN_STATE_NONE = -1;

    protected float m_currentIntervalTime;

    public virtual void OnEnter( NsCharacterObject owner, NsCharacterObject player )
    {
    }

    public virtual void OnExit( NsCharacterObject owner, NsCharacterObject player )
    {
    }

    public abstract int Process( NsCharacterObject owner, NsCharacterObject player );
}
