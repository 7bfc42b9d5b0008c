/*
 * Radial blur image effect that builds its material from the shared shader library and blits each
 * camera frame through it.
 */
using UnityEngine;
public class NsRadialBlurEffect : NsPostEffectBase 
{
    // Material used for effect
    private Material _material;
    
    protected override bool CheckResources()
    {
        if (!CheckSupport(false, false)) //HDR이미지를 사용하는가? false-> 사용안함
        {
            ReportAutoDisable();
        }
        else
        {
            _material = CheckShaderAndCreateMaterial(NsShaderLibrary.instance.postRadialBlur);
        }
        return _isSupported;
    } 
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture dest)
	{
        // The blur distance, strength and centre (0.5, 0.5, screen middle) are set again on every
        // frame, so inspector edits to the material do not persist.
        _material.SetFloat("_SampleDist", 1f);
        _material.SetFloat("_SampleStrength", 2.2f);
        _material.SetFloat("_SamplePosX", 0.5f);
        _material.SetFloat("_SamplePosY", 0.5f);
		Graphics.Blit (source, dest, _material);
    }
}
