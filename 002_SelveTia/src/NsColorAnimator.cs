/*
 * Blends a shader color on a group of renderers toward random colors. Initialize stores the
 * renderer array through a weak reference and switches the component off. SetEnable(true) then
 * runs OnEnable, which turns the modify keyword on in each renderer's material and draws the first
 * target. Update advances the blend factor, writes the scaled color each frame and draws a new
 * target when a blend completes. OnDisable turns the keyword off again.
 */
using UnityEngine;

public class NsColorAnimator : MonoBehaviour
{
    // min color value
    [SerializeField] private float _min = 0f;
    // max color value
    [SerializeField] private float _max = 1.0f;

    // color modify value
    [SerializeField] private float _power = 3;

    // run spped
    [SerializeField] private float _speed = 0.05f;

    // modify keyword in shader
    private string _modKeywordInShader = "_COLOR_MODIFY_ON";

    // from color
    private Color _fromColor = new Color();
    // to color
    private Color _toColor = new Color();

    // delta value factor
    private float _accumDelta = 0.0f;

    System.WeakReference _renderers;

    void OnEnable()
    {
        if( _renderers == null || _renderers.Target == null )
        {
            this.enabled = false;
            return;
        }

        Renderer[] renderers = _renderers.Target as Renderer[];

        foreach( Renderer renderer in renderers )
        {
            renderer.material.EnableKeyword( _modKeywordInShader );
        }

        _fromColor = new Color(1,1,1,1);
        UpdateNextRandomColor();
    }

    void OnDisable()
    {
        if( _renderers == null || _renderers.Target == null )
        {
            return;
        }

        Renderer[] renderers = _renderers.Target as Renderer[];

        foreach( Renderer renderer in renderers )
        {
            renderer.material.DisableKeyword( _modKeywordInShader );
        }
    }

    void Update()
    {
        // The factor grows by _speed per frame, not per second, so at 0.05 a blend lasts 20
        // frames.
        this._accumDelta += this._speed;

        Color newColor;

        // At 1 the target is reached exactly. It becomes the next start color and a new random
        // target is drawn, so blends chain without a jump.
        if( _accumDelta >= 1.0f )
        {
            newColor = Color.Lerp( this._fromColor, this._toColor, 1.0f );
            this._accumDelta = 0;
            this._fromColor = this._toColor;
            UpdateNextRandomColor();
        }
        else
        {
            newColor = Color.Lerp( this._fromColor, this._toColor, this._accumDelta );
        }

        Renderer[] renderers = _renderers == null ? null : _renderers.Target as Renderer[];
        if( renderers == null )
        {
            return;
        }
        foreach( Renderer renderer in renderers )
        {
            // Color * float scales all four channels. With power 3, a channel of 0.5 is written as
            // 1.5 and alpha as 3.
            renderer.material.SetColor( NsShaderPropertyID.ColorModify, newColor * this._power );
        }
    }

    private void UpdateNextRandomColor()
    {
        _toColor.r = Random.Range( _min, _max );
        _toColor.g = Random.Range( _min, _max );
        _toColor.b = Random.Range( _min, _max );
        _toColor.a = 1f;
    }

    public void Initialize( Renderer[] renderer )
    {
        if( renderer == null )
        {
            _renderers = null;
            return;
        }

        this.enabled = false;

        // The reference is weak, so this component does not keep the array alive. Once it is
        // collected, Update writes nothing and OnEnable switches the component back off.
        _renderers = new System.WeakReference( renderer );
    }

    public void SetEnable( bool enable )
    {
        this.enabled = enable;
    }
}
