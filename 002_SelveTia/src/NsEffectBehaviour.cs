/*
 * Base for components on effect prefabs; each one is initialized again every time its effect
 * launches.
 */
using UnityEngine;

/// <summary>
/// NsEffectBehaviour
/// </summary>
public abstract class NsEffectBehaviour : MonoBehaviour
{
    public abstract void Initialize();
}
