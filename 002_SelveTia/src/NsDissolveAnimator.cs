/*
 * Plays a dissolve by driving the DissolveIntensity shader value from 0 to 1 over _playTime
 * seconds, either on this object's own Renderer (test mode) or on an array of renderers handed to
 * Initialize. Initialize stores the array weakly and switches the component off. SetEnable then
 * sets looping and duration and switches it on, which makes OnEnable restart the clock. Without
 * test mode, OnEnable refuses to run until a live renderer array has been given.
 */
using UnityEngine;

public class NsDissolveAnimator : MonoBehaviour 
{
    [SerializeField] private bool _isLoop;
    [SerializeField] private bool _isSingleObjectTest;
    [SerializeField] private float _playTime = 1f; //한번의 사이클에 소요되는 시간

    private float _accumTime;
    private System.WeakReference _renderers;

    #region MonoBehaviour Callbacks
	void OnEnable () 
    {
        // Outside test mode, the component turns itself off if the array was never set or has been
        // garbage collected.
        if(_isSingleObjectTest == false)
        {
            if (_renderers == null || _renderers.Target == null)
            {
                enabled = false;
                return;
            }
        }
       
        _accumTime = 0f;
	}

    void Update()
    {
        // Example: _playTime 2 and 1 second elapsed gives 0.5; the value pushed to the shader
        // stays between 0 and 1.
        var percent = _accumTime / _playTime;
        if (percent > 1f)
        {
            if (_isLoop)
            {
                percent = 0f;
                _accumTime = 0f;
            }
            else
            {
                this.enabled = false;
                return;
            }
        }

        if (_isSingleObjectTest)
        {
            var renderer = GetComponent<Renderer>();
            renderer.material.SetFloat(NsShaderPropertyID.DissolveIntensity, percent);
        }
        else
        {
            var renderers = _renderers.Target as Renderer[];
            foreach (var renderer in renderers)
            {
                renderer.material.SetFloat(NsShaderPropertyID.DissolveIntensity
                                     , percent);
            } 
        }
        // Time is added after the shader is set, so the first frame after enabling always sends 0.
        _accumTime += Time.deltaTime;
    }
    #endregion

    #region Animating
    public void Initialize(Renderer[] renderers)
    {
        if (renderers == null)
        {
            _renderers = null;
            return;
        }

        // Disabled here so the dissolve waits for SetEnable, whose OnEnable call resets the
        // elapsed time.
        this.enabled = false;
        _renderers = new System.WeakReference(renderers);
    }

    public void SetEnable(bool enable, bool isLoop = false, float maxPlaytime = 1f)
    {
        _isLoop = isLoop;
        _playTime = maxPlaytime;
        this.enabled = enable;
    }
    #endregion
}
