/*
 * Loads the character and post-effect shaders once through the resource manager and exposes them
 * as read-only properties.
 */
using UnityEngine;

public class NsShaderLibrary : NsSingletonManaged<NsShaderLibrary>
{
    private Shader _characterDefault;
    private Shader _postGrayscale;
    private Shader _postMotionBlur;
    private Shader _postRadialBlur;

    public Shader characterDefault { get { return _characterDefault; } }
    public Shader postGrayscale { get { return _postGrayscale; } }
    public Shader postMotionBlur { get { return _postMotionBlur; } }
    public Shader postRadialBlur { get { return _postRadialBlur; } }

    /// <summary>
    /// Must run before the properties are read; until then each of them returns null. The post
    /// effects read their shaders from here when they check resources.
    /// </summary>
    public void Initialize()
    {
        _characterDefault = NsSingletonBehaviour<NsResourceManager>.instance.Load<Shader>("Shader/ToonBasic", NsBundleInfo.Shader);
        _postGrayscale = NsSingletonBehaviour<NsResourceManager>.instance.Load<Shader>("Shader/ImageEffect/GrayscaleEffect", NsBundleInfo.Shader);
        _postMotionBlur = NsSingletonBehaviour<NsResourceManager>.instance.Load<Shader>("Shader/ImageEffect/MotionBlur", NsBundleInfo.Shader);
        _postRadialBlur = NsSingletonBehaviour<NsResourceManager>.instance.Load<Shader>("Shader/ImageEffect/RadialBlur", NsBundleInfo.Shader);

    }

    public void Destroy()
    {
    }
}
