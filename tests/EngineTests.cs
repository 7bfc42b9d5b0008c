using UnityEngine;
using Xunit;

// The 001_part texture animators and the game's material animators run frame by frame on the engine stand-in.
public class EngineTests
{
    /// <summary>
    /// Resets the whole engine world before building, so it must run before any other object of the
    /// test is made (the third test adds its lamp only afterwards). The MeshRenderer gives the
    /// animated component a Renderer, and the assertions read that Renderer's material.
    /// </summary>
    static T Make<T>() where T : Component
    {
        EngineHost.Reset();
        GameObject go = new GameObject("fx");
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Compares to three decimal places rather than exactly.
    /// </summary>
    static void Near(float expected, float actual)
    {
        Assert.Equal(expected, actual, 3);
    }

    [Fact]
    public void ScrollTextureMovesDownByUnscaledTimeEvenWhenPaused()
    {
        AnimationScrollTexture scroll = Make<AnimationScrollTexture>();
        Material material = scroll.GetComponent<Renderer>().material;
        // After one second the offset is (0, -0.25): a scroll of a quarter texture per second,
        // downward only.
        EngineHost.Run(1f);
        Near(0f, material.mainTextureOffset.x);
        Near(-0.25f, material.mainTextureOffset.y);
        // With time stopped the offset still goes from -0.25 to -0.5 in the next second, so the
        // scroll runs on unscaled time.
        Time.timeScale = 0f;
        EngineHost.Run(1f);
        Near(-0.5f, material.mainTextureOffset.y);
    }

    [Fact]
    public void SpriteSheetStepsThroughCellsFromTheTopRowAndStopsWhenPaused()
    {
        AnimationSpriteSheet sheet = Make<AnimationSpriteSheet>();
        sheet.fps = 4f;
        Material material = sheet.GetComponent<Renderer>().material;
        EngineHost.Run(0.3f);                  // cell 1: column 1 of the top row
        // A scale of 0.25 by 0.5 means 4 columns and 2 rows. At 4 fps, 0.3 s is frame 1, giving x
        // = 1 × 0.25, and the top row sits at y = 0.5.
        Assert.Equal(new Vector2(0.25f, 0.5f), material.GetTextureScale("_MainTex"));
        Near(0.25f, material.GetTextureOffset("_MainTex").x);
        Near(0.5f, material.GetTextureOffset("_MainTex").y);
        EngineHost.Run(1f);                    // 1.3 s, cell 5: column 1 of the bottom row
        Near(0.25f, material.GetTextureOffset("_MainTex").x);
        Near(0f, material.GetTextureOffset("_MainTex").y);
        // The cell stays at (0.25, 0) through the pause, so the sheet follows scaled time, unlike
        // the scroll above.
        Time.timeScale = 0f;
        EngineHost.Run(1f);
        Near(0f, material.GetTextureOffset("_MainTex").y);
        Near(0.25f, material.GetTextureOffset("_MainTex").x);
    }

    [Fact]
    public void GameMaterialAnimatorsChangeTheirValuesFrameByFrame()
    {
        // One object carries the UV, sprite and rotation animators on a shared material; the lamp
        // is a separate object with its own fade.
        NsUVAnimator uv = Make<NsUVAnimator>();
        uv._textureName = "_DetailTex";
        GameObject go = uv.gameObject;
        NsSpriteAnimator sprite = go.AddComponent<NsSpriteAnimator>();
        sprite._uvTieX = 4;
        sprite._uvTieY = 2;
        NsRotationAnimator rotation = go.AddComponent<NsRotationAnimator>();
        rotation._speed = 2f;
        rotation._rotation = new Vector3(0f, 90f, 0f);
        rotation.Initialize();
        GameObject lamp = new GameObject("lamp");
        lamp.AddComponent<Light>().intensity = 2f;
        lamp.AddComponent<CFX_LightIntensityFade>();
        Material material = go.GetComponent<Renderer>().material;

        // After 0.25 s the detail texture has moved 0.1 per second on each axis (x up, y down),
        // and the 90° turn at speed 2 stands at 45°, which is 180° per second.
        EngineHost.Run(0.25f);
        Near(0.025f, material.GetTextureOffset("_DetailTex").x);
        Near(-0.025f, material.GetTextureOffset("_DetailTex").y);
        Assert.Equal(new Vector2(0.25f, 0.5f), material.GetTextureScale("_MainTex"));
        Near(0.5f, material.GetTextureOffset("_MainTex").x);    // 10 fps: the third tile after a quarter second
        Near(0.5f, material.GetTextureOffset("_MainTex").y);
        Near(45f, go.transform.rotation.eulerAngles.y);
        Near(2f * (1f - 14f / 60f), lamp.GetComponent<Light>().intensity);   // from 2 to 0 in 1 s; set before lifetime grows

        // At 0.45 s in all: 0.45 × 0.1 = 0.045 for the detail offset, tile 4 at 10 fps, 0.45 × 180
        // = 81°, and 26 frames of the one-second fade.
        EngineHost.Run(0.2f);
        Near(0.045f, material.GetTextureOffset("_DetailTex").x);
        Near(0f, material.GetTextureOffset("_MainTex").x);      // the fifth tile: first of the bottom row
        Near(0f, material.GetTextureOffset("_MainTex").y);
        Near(81f, go.transform.rotation.eulerAngles.y);
        Near(2f * (1f - 26f / 60f), lamp.GetComponent<Light>().intensity);
    }
}
