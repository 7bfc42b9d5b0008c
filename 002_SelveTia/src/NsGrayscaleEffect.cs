using UnityEngine;


/////////////////////////////////////////////////////////
///
/// Grayscale effect
///
/// changes rendered scene to gray
/// user can blend between original image and new 
/// grayscaled one
/// 
///
/////////////////////////////////////////////////////////

[AddComponentMenu("Image Effects/BrireRia/Grayscale")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class NsGrayscaleEffect : NsPostEffectBase
{
    public Texture _textureRamp;
    public float _rampOffset;

    // Material used for effect
    private Material _material;

    /// <summary>
    /// The ramp texture and offset are only pushed here. Changing them later has no effect until
    /// resources are checked again.
    /// </summary>
    protected override bool CheckResources()
    {
        if (!CheckSupport(false, false)) //HDR이미지를 사용하는가? false-> 사용안함
        {
            ReportAutoDisable();
        }
        else
        {
            _material = CheckShaderAndCreateMaterial(NsShaderLibrary.instance.postGrayscale);
            _material.SetTexture("_RampTex", _textureRamp);
            _material.SetFloat("_RampOffset", _rampOffset);
        }
        return _isSupported;
    } 

    #region Public 
    /// <summary>
    /// Blends the original and the grayscale image. Valid only after CheckResources has created the
    /// material.
    /// </summary>
    public void SetLerpFactor(float value)
    {
        _material.SetFloat("_LerpRate", value);
    }
    #endregion

    #region Unity Function
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Every frame this camera renders passes through the material.
		Graphics.Blit (source, destination, _material);
	}
	#endregion
}
