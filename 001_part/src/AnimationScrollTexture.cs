/*
 * Scrolls the renderer's main texture downward at Speed units per second of unscaled time, so the
 * scrolling continues while the game is paused.
 */
using System;
using UnityEngine;

[Serializable]
public partial class AnimationScrollTexture : MonoBehaviour
{
    public float Speed;

    public AnimationScrollTexture()
    {
        Speed = 0.25f;
    }

    public virtual void Update()
    {
        float v = (Time.unscaledTime * (-Speed));
        base.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, v);
    }

    public virtual void Main()
    {
    }
}
