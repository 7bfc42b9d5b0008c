/*
 * Camera motion blur. When resources are checked, the material is built from the shader library's
 * motion blur shader. Each rendered frame is then blitted through that material.
 */
using UnityEngine;

public class NsMotionBlur : NsPostEffectBase
{
    public float _blurAmount = 0.8f;

    // Material used for effect
    private Material _material;

    protected override bool CheckResources()
    {
        if (!CheckSupport(false, false))
        {
            ReportAutoDisable();
        }
        else
        {
            _material = CheckShaderAndCreateMaterial(NsShaderLibrary.instance.postMotionBlur);
        }
        return _isSupported;
    }

    void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
        // The shader is given 1 minus the blur amount, so the default 0.8 passes 0.2.
        _material.SetFloat("_AccumOrig", 1f - _blurAmount);
        Graphics.Blit(source, dest, _material);
    }
}
