using UnityEngine;

// Base of the camera image effects. Resources are checked when the component is added, so an
// effect added disabled can be set up before it is first enabled.
public abstract class NsPostEffectBase : MonoBehaviour
{
    protected bool _isSupported = true;

    protected abstract bool CheckResources();

    protected virtual void Awake()
    {
        CheckResources();
    }

    protected bool CheckSupport(bool needDepth, bool needHdr)
    {
        return _isSupported;
    }

    protected void ReportAutoDisable()
    {
        NsLog.Warning("The image effect {0} has been disabled as it's not supported on the current platform.", GetType().Name);
        enabled = false;
    }

    protected Material CheckShaderAndCreateMaterial(Shader shader)
    {
        if (null == shader)
        {
            NsLog.Warning("Missing shader in {0}", GetType().Name);
            _isSupported = false;
            enabled = false;
            return null;
        }
        return new Material(shader);
    }
}
