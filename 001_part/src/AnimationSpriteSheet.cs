/*
 * Plays a looping sprite-sheet animation: each frame it turns elapsed time into a grid cell index
 * and points the material's main texture at that cell.
 */
using System;
using UnityEngine;

[Serializable]
public partial class AnimationSpriteSheet : MonoBehaviour
{
    public int uvX;
    public int uvY;
    public float fps;

    public AnimationSpriteSheet()
    {
        uvX = 4;
        uvY = 2;
        fps = 24f;
    }

    public virtual void Update()
    {
        var index = (int)(Time.time * fps);

        // Wraps to loop; with 4x2 cells, frame 9 becomes cell 1.
        index %= (uvX * uvY);

        Vector2 size = new Vector2((1.0f / uvX), (1.0f / uvY));

        var u = index % uvX;
        var v = index / uvX;

        // Rows count from the top: row 0 of 2 gives y offset 1 - 0.5 - 0 = 0.5.
        Vector2 offset = new Vector2(u * size.x, 1.0f - size.y - (v * size.y));

        base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        base.GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
    }

    public virtual void Main()
    {
    }
}
