/*
 * Base component for game scenes, giving empty enter and exit hooks.
 */
using UnityEngine;

public abstract class NsBaseGameScene : MonoBehaviour
{
    public virtual void OnEnter() { }
    public virtual void OnExit() { }
}
