/*
 * Controls how a character's model is drawn. It splits the model's renderers into particle and
 * mesh renderers, snapshots a copy of each mesh material and its shadow mode, and then layers
 * tints, smooth alpha fades, rim lighting, shader swaps, node hiding, shaking and dissolving on
 * top. ResetModel can undo all of these from the snapshots. Awake must run and InitSetting must
 * succeed before any other public method, because they index the mesh renderer array and the
 * per-renderer arrays built beside it. Timed effects run as NsCoroutine coroutines whose handles
 * are kept in fields, so a new request, Deactive or OnDestroy can stop them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;
using System;

public class NsModelManager : MonoBehaviour
{
    /// <summary>
    /// 투명화 더해지는 값
    /// </summary>
    private const float _stealthIncreaseValue = 0.03f;
    /// <summary>
    /// 투명화 할 때 원래 값과 의 오차 범위
    /// </summary>
    private const float _stealthEpsilonValue = 0.05f;

    // inherit variable
    protected WeakReference _ownerRef;              //< 주인

    // member variables
    private GameObject _model;                      //< 모델 지역 변수
    private string _prefabName;                     //< Prefab 이름
    private Renderer[] _meshRenderers;              //< 메시 렌더러
    private Renderer[] _particleRenderers;          //< 파티클 렌더러
    /// <summary>
    /// Starts as white with alpha 1. The rgb follows the last SetColor tint and the alpha the last
    /// fade value, and ChangeModel reapplies both to a new model; SetColorRatio does not update it.
    /// </summary>
    private Color _currentMaterialColor;            //< 현재 메터리얼 색상
    /// <summary>
    /// Independent copies of each mesh renderer's material, at the same index as _meshRenderers;
    /// the restore methods take colors, render queues, rim values and shaders back from them.
    /// </summary>
    private Material[] _defaultMaterial;            //< 기본 메터리얼
    private ShadowCastingMode[] _defaultCastShadow; //< 기본 쉐도우 캐스팅 모드

    /// <summary>
    /// True while a SetColor or SetColorRatio tint is in effect; ResetModel leaves it set, which
    /// lets ChangeModel reapply the tint.
    /// </summary>
    public bool _isMaterialColorProcess;

    private float _materialcolorTime;            //< 메터리얼 색상 시간 간격

    private NsColorAnimator _colorEffector;

    /// <summary>
    /// 코루틴 관련 변수
    /// </summary>
    private IEnumerator<float> _materialColorCoroutine;
    private IEnumerator<float> _fadeAlphaCoroutine;
    private IEnumerator<float> _shakeCoroutine;
    private IEnumerator<float> _dissolveCoroutine;

    // 페버 간지, 림라이트 관련 2015_02_12 --------------------------------------------
    private NsTween[]  _rimColorTweeners;
    private NsTween[]  _rimPowerTweeners;
    /// <summary>
    /// One flag per mesh renderer, set by CheckValidMaterial; every rim lighting method skips
    /// renderers whose flag is false.
    /// </summary>
    private bool[]      _hasRimProperty;
    // 페버 간지, 림라이트 관련 --------------------------------------------

    // 소멸된 림라이트 재활용 -
    private Material _dissolveMaterial;

    /// <summary>
    /// 알파 보간값 처리 여부
    /// </summary>
    private bool _isAlphaProcess;
    /// <summary>
    /// 알파 보간값 목적치
    /// </summary>
    private float _destAlphaValue;
    /// <summary>
    /// 알파 보간값 연산 계수
    /// </summary>
    private int _multiplyValue;
    /// <summary>
    /// 숨기진 노드들
    /// </summary>
    private List<Transform> _hideNodes;

    /// <summary>
    /// Shake defaults read from play constants in InitSetting and used by the one-argument
    /// SetShake.
    /// </summary>
    private float _shakeLength;
    private float _shakeVelocity;
    private float _shakeMaxTime;
    private NsShakeManager _shakeManager;

    public NsModelManager()
    {
    }

    /// <summary>
    /// Null before InitSetting or once the owner has been collected, since only a weak reference is
    /// held; ChangeModel needs it non-null.
    /// </summary>
    protected NsBaseObject _owner
    {
        get
        {
            if (null == _ownerRef)
            {
                return null;
            }
            return _ownerRef.Target as NsBaseObject;
        }
    }
    public Vector3 modelPosition
    {
        get
        {
            return _model.transform.position;
        }
    }
    public GameObject model
    {
        get
        {
            return _model;
        }
    }

    /// <summary>
    /// Created once here, so the same list outlives InitSetting and ChangeModel and ResetModel can
    /// always walk it.
    /// </summary>
    void Awake()
    {
        _hideNodes = new List<Transform>();
    }

    /// <summary>
    /// Returns false only when no renderer array is obtained, and then materials, the shake
    /// manager, the color animator and the dissolve material stay unset.
    /// </summary>
    public bool InitSetting(NsBaseObject owner, GameObject model, string prefabName)
    {
        _ownerRef = new WeakReference(owner);
        _model = model;
        _prefabName = prefabName;
        _isMaterialColorProcess = false;
        _materialcolorTime = 0.0f;
        _isAlphaProcess = false;
        _materialColorCoroutine = null;
        _fadeAlphaCoroutine = null;

        _shakeLength = NsSingletonManaged<NsPlayConstant>.instance.damageShakeDistance;
        _shakeVelocity = NsSingletonManaged<NsPlayConstant>.instance.damageShakeVelocity;
        _shakeMaxTime = NsSingletonManaged<NsPlayConstant>.instance.damageShakeTime;

        _meshRenderers = _model.GetComponentsInChildren<Renderer>();
        if (_meshRenderers == null)
        {
            NsLog.Error("[NsModelManager] Cannot get Renderer Component.");
            return false;
        }
        // Runs before InitColorAnimator so the animator receives mesh renderers with the particle
        // renderers already removed.
        InitMaterial();

        _shakeManager = new NsShakeManager();
        InitColorAnimator();
		// One dissolve material instance, shared by every mesh renderer while SetDissolve(true) is
		// in effect.
		_dissolveMaterial = NsSingletonManaged<NsMaintainResources>.instance.Instantiate<Material>( NsMaintainResourceType.DissolveMaterial );
        return true;
    }

    private void InitMaterial()
    {
        // Particle renderers are kept apart: color, rim, shader and dissolve changes never touch
        // them, they are only switched on and off.
        _particleRenderers = Array.FindAll(_meshRenderers, (Renderer renderer) =>
        {
            return renderer is ParticleSystemRenderer;
        });
        _meshRenderers = Array.FindAll(_meshRenderers, (Renderer renderer) =>
        {
            return ((renderer is ParticleSystemRenderer) == false);
        });

        // Every per-renderer array is sized after the split so index i always means the same mesh
        // renderer.
        _hasRimProperty = new bool[_meshRenderers.Length];
        CheckValidMaterial();

        _defaultMaterial = new Material[_meshRenderers.Length];
        _defaultCastShadow = new ShadowCastingMode[_meshRenderers.Length];

        _rimColorTweeners = new NsTween[_meshRenderers.Length];
        _rimPowerTweeners = new NsTween[_meshRenderers.Length];

        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            // Reading material gives the renderer its own instance and new Material copies it
            // again, so later edits to the renderer leave this snapshot unchanged.
            _defaultMaterial[i] = new Material(_meshRenderers[i].material);
            _defaultCastShadow[i] = _meshRenderers[i].shadowCastingMode;

            /// 페버 간지, 림라이트 - 2015_02_12
            _rimColorTweeners[i] = new NsTween();
            _rimPowerTweeners[i] = new NsTween();
        }
        _currentMaterialColor = Color.white;
    }

    /// <summary>
    /// Rim support depends on the shader, so this runs again after SetShader and ResetShader. A
    /// renderer without a material keeps its old flag, false on a fresh array.
    /// </summary>
    private void CheckValidMaterial()
    {
        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if (null == _meshRenderers[i].material)
            {
                NsLog.Warning("CheckValidMaterial - Material is null : {0}", _model.name);
                continue;
            }

            _hasRimProperty[i] = _meshRenderers[i].material.HasProperty(NsShaderPropertyID.RimColor);
        }
    }

    void OnDestroy()
    {
        KillAllCoroutine();
    }

    private void KillAllCoroutine()
    {
        NsCoroutine.KillCoroutine(_materialColorCoroutine);
        _materialColorCoroutine = null;
        NsCoroutine.KillCoroutine( _fadeAlphaCoroutine );
        _fadeAlphaCoroutine = null;
        NsCoroutine.KillCoroutine( _shakeCoroutine );
        _shakeCoroutine = null;
        NsCoroutine.KillCoroutine( _dissolveCoroutine );
        _dissolveCoroutine = null;
    }

    /// <summary>
    /// Stops every coroutine first so none can alter materials after the reset; an angle of 0 gives
    /// the identity rotation.
    /// </summary>
    public void Deactive()
    {
        KillAllCoroutine();
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.AngleAxis(0.0f, Vector3.forward);
        ResetModel();
    }

    /// <summary>
    /// Restores tint and alpha at once and rim lighting without tweening. It leaves
    /// _isMaterialColorProcess and any running tint timer untouched.
    /// </summary>
    public void ResetModel()
    {
        for (int i = 0; i < _hideNodes.Count; ++i )
        {
            _hideNodes[i].gameObject.SetActive(true);
        }
        _hideNodes.Clear();
        RestoreMaterialColorRGB();
        RestoreMaterialColorAlpha();
        RestoreRimLighting(true);
        SetInvincibleFx(false);
        SetActiveRender(true);
        SetDissolve(false);
    }

    public void ChangeModel(string prefabName)
    {
        // Saved before ResetModel, which resets the current color to white.
        Color colorBuffer = _currentMaterialColor;

        ResetModel();

        // Detaches every child of the owner, not only the current model.
        _owner.transform.DetachChildren();

        _model.transform.parent = null;
        // The old model goes back under its old prefab name, so _prefabName is overwritten only
        // after the new model is allocated.
        NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject(_prefabName, _model);
        _model = NsSingletonManaged<NsClientObjectManager>.instance.AllocGameObject(prefabName);
        _model.transform.rotation = Quaternion.Euler(Vector3.forward);
        _model.transform.position = Vector3.zero;
        _model.transform.SetParent(_owner.transform, false);
        _prefabName = prefabName;

        _meshRenderers = _model.GetComponentsInChildren<Renderer>();

        // Snapshots the new materials, which also resets _currentMaterialColor to white with alpha
        // 1.
        InitMaterial();
        // The tint returns only if the flag survived ResetModel, and alpha only when it was not 1;
        // for example, a model faded to 0.4 comes back at 0.4 at once.
        if(_isMaterialColorProcess)
        {
            SetMaterialColorRGB(colorBuffer.r, colorBuffer.g, colorBuffer.b);
        }
        if(colorBuffer.a != 1.0f)
            SetMaterialColorAlpha(colorBuffer.a);

        // The new model may lack the animator component, so it is found or added and given the new
        // renderers.
        InitColorAnimator();

        NsLog.Log("[Model]Change Model: {0}", _model.name);
    }

    private void InitColorAnimator()
    {
        _colorEffector = _model.GetComponent<NsColorAnimator>();
        if (null == _colorEffector)
        {
            _colorEffector = _model.AddComponent<NsColorAnimator>();
        }
        _colorEffector.Initialize(_meshRenderers);
    }

    public void EnableRimLighting()
    {
        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if (_hasRimProperty[i] == false)
                continue;

            _meshRenderers[i].material.EnableKeyword(NsShaderKeyword.EnableRimLighting);
            _meshRenderers[i].material.DisableKeyword(NsShaderKeyword.DisableRimLighting);
        }
    }

    public void SetRimLightingColor(Color color, float power)
    {
        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if (_hasRimProperty[i] == false)
                continue;

            _meshRenderers[i].material.SetColor(NsShaderPropertyID.RimColor, color);
            _meshRenderers[i].material.SetFloat(NsShaderPropertyID.RimPower, power);
        }
    }

    /// <summary>
    /// Per rim-capable renderer, stops rim tweens and then either returns rim color and power to
    /// the snapshot values, when asked and the snapshot had rim enabled, or switches rim off. The
    /// restore branch sets only the values, not the keywords.
    /// </summary>
    public void RestoreRimLighting(bool isRecoverOriginal, bool isSmooth = false)
    {
        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if (_hasRimProperty[i] == false)
                continue;

            // 실행 중인 트위닝이 있다면 중지
            if (DG.Tweening.DOTween.IsTweening(_rimColorTweeners[i]))
            {
                // Both are killed on the color check alone; the only place they start is below,
                // where they start together.
                _rimColorTweeners[i].Kill( true );
                _rimPowerTweeners[i].Kill( true );
            }

            // 원래 Material 색상의 림라이트를 적용할 필요가 있는 경우
            if (isRecoverOriginal && _defaultMaterial[i].IsKeywordEnabled(NsShaderKeyword.EnableRimLighting))
            {
                if( isSmooth )
                {
                    // The for-loop variable is shared by all iterations, so without this copy the
                    // setters would run with i equal to the array length.
                    var indexCapture = i;

                    // 부드러운 연출을 위한 트위닝 생성, 실행
                    var fromColor = _meshRenderers[i].material.GetColor( NsShaderPropertyID.RimColor );
                    // The getter returns the value read once before the tween, a fixed start; over
                    // 0.2 seconds it eases to the snapshot value.
                    var tween =
                        DG.Tweening.DOTween.To(
                            () => fromColor,
                            x => _meshRenderers[ indexCapture ].material.SetColor( NsShaderPropertyID.RimColor, x ),
                            _defaultMaterial[ i ].GetColor( NsShaderPropertyID.RimColor ),
                            0.2f );
                    _rimColorTweeners[i].Set( tween, true );

                    var fromPow = _meshRenderers[ i ].material.GetFloat( NsShaderPropertyID.RimPower );
                    tween =
                        DG.Tweening.DOTween.To(
                            () => fromPow,
                            x => _meshRenderers[ indexCapture ].material.SetFloat( NsShaderPropertyID.RimPower, x ),
                            _defaultMaterial[ i ].GetFloat( NsShaderPropertyID.RimPower ),
                            0.2f);
                    _rimPowerTweeners[i].Set(tween, true);
                }
                else
                {
                    _meshRenderers[i].material.SetColor( NsShaderPropertyID.RimColor, _defaultMaterial[i].GetColor( NsShaderPropertyID.RimColor ) );
                    _meshRenderers[i].material.SetFloat( NsShaderPropertyID.RimPower, _defaultMaterial[i].GetFloat( NsShaderPropertyID.RimPower ) );
                }
            }
            else
            {
                _meshRenderers[i].material.EnableKeyword(NsShaderKeyword.DisableRimLighting);
                _meshRenderers[i].material.DisableKeyword(NsShaderKeyword.EnableRimLighting);
            }
        }
    }

    /// <summary>
    /// Tints every color-capable material, keeping alpha. The default float.MaxValue starts no
    /// timer, so the tint lasts until RecoverColor. For example, SetColor(red, 0.2f) tints now and
    /// fades back over 0.1 seconds after 0.2 seconds.
    /// </summary>
    public void SetColor(Color rgb, float time = float.MaxValue)
    {
        if (_isMaterialColorProcess)
        {
            // 적중 시 색상을 변경
            NsCoroutine.KillCoroutine(_materialColorCoroutine);
            _materialColorCoroutine = null;
        }

        _materialcolorTime = time;
        _isMaterialColorProcess = true;
        SetMaterialColorRGB(rgb.r, rgb.g, rgb.b);

        if (time != float.MaxValue)
        {
            _materialColorCoroutine = NsCoroutine.RunCoroutine(UpdateMaterial());
        }
    }

    /// <summary>
    /// Blends from each snapshot color toward rgb, alpha included; Color.Lerp clamps ratio to 0..1.
    /// For example, a white snapshot with red at 0.5 gives (1, 0.5, 0.5, 1). No timer starts.
    /// </summary>
    public void SetColorRatio(Color rgb, float ratio)
    {
        if (_isMaterialColorProcess)
        {
            NsCoroutine.KillCoroutine(_materialColorCoroutine);
            _materialColorCoroutine = null;
        }

        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if( false == _meshRenderers[ i ].material.HasProperty( NsShaderPropertyID.Color ) )
                continue;

            _meshRenderers[ i ].material.color = Color.Lerp( _defaultMaterial[ i ].color, rgb, ratio );
        }
        _isMaterialColorProcess = true;
    }

    /// <summary>
    /// Does nothing without an active tint; otherwise cancels the timer and eases colors back over
    /// 0.1 seconds.
    /// </summary>
    public void RecoverColor()
    {
        if (false == _isMaterialColorProcess)
        {
            return;
        }

        NsCoroutine.KillCoroutine(_materialColorCoroutine);
        _materialColorCoroutine = null;

        _isMaterialColorProcess = false;
        _materialcolorTime = 0.0f;
        RestoreMaterialColorRGB(true);
    }

    private IEnumerator<float> UpdateMaterial()
    {
        yield return NsCoroutine.WaitForSeconds(_materialcolorTime);

        _isMaterialColorProcess = false;
        _materialcolorTime = 0.0f;
        RestoreMaterialColorRGB(true);
    }

    /// <summary>
    /// For example, fading from 1.0 to 0.3 runs 0.97, 0.94 and so on; the 22nd step gives 0.34,
    /// which is within 0.05, so the alpha is set to exactly 0.3.
    /// </summary>
    private IEnumerator<float> UpdateAlphaSmooth()
    {
        for(; ;)
        {
            float currAlpha = _currentMaterialColor.a;
            currAlpha += _stealthIncreaseValue * _multiplyValue;
            SetMaterialColorAlpha(currAlpha);

            float epsilon = Mathf.Abs(currAlpha - _destAlphaValue);
            // The 0.03 step is smaller than the 0.1-wide window around the target, so a fade
            // cannot jump past it and never stop.
            if(_stealthEpsilonValue >= epsilon)
            {
                // 목적치로 최종 보정
                SetMaterialColorAlpha(_destAlphaValue);

                _isAlphaProcess = false;
                yield break;
            }
            yield return 0.0f;
        }
    }

    /// <summary>
    /// 부드럽게 투명도가 변하는 처리
    /// </summary>
    public void SetAlpha(float alpha)
    {
        // Only an exactly equal alpha returns early; a target within 0.05 of the current value is
        // reached after one step.
        if (_currentMaterialColor.a == alpha)
        {
            return;
        }

        // 알파 보간이 진행중이었다면 정지
        if(_isAlphaProcess)
        {
            NsCoroutine.KillCoroutine(_fadeAlphaCoroutine);
            _fadeAlphaCoroutine = null;
        }

        _isAlphaProcess = true;
        _destAlphaValue = alpha;
        _multiplyValue = 1;

        // _multiplyValue is the step's sign: -1 fades toward transparent and +1 toward opaque.
        if (_destAlphaValue < _currentMaterialColor.a)
        {
            _multiplyValue = -1;
        }
        _fadeAlphaCoroutine = NsCoroutine.RunCoroutine(UpdateAlphaSmooth());
    }

    /// <summary>
    /// 즉시 투명도가 변하는 처리
    /// 기존 동작 ( 투명도 변동 )
    /// </summary>
    public void SetAlpha_old(float alpha)
    {
        // Does not stop a running fade, which keeps stepping from the new value.
        SetMaterialColorAlpha(alpha);
    }

    private void SetMaterialColorAlpha(float transparency)
    {
        _currentMaterialColor.a = transparency;

        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if( false == _meshRenderers[ i ].material.HasProperty( NsShaderPropertyID.Color ) )
                continue;

            var color = _meshRenderers[ i ].material.color;
            color.a = transparency;
            _meshRenderers[i].material.color = color;

            // Any alpha below 1 moves the material just after the transparent queue and turns
            // shadows off. Returning to 1 does not undo this; only RestoreMaterialColorAlpha does.
            if (1.0f > transparency)
            {
                _meshRenderers[i].material.renderQueue = (int)RenderQueue.Transparent + 1;
                _meshRenderers[i].shadowCastingMode = ShadowCastingMode.Off;
            }
        }

        // Particle renderers are not faded, only switched off at an alpha of about 0 until
        // RestoreMaterialColorAlpha or SetActiveRender(true).
        if (_particleRenderers != null && Mathf.Approximately(transparency, 0.0f))
        {
            for (int i = 0; i < _particleRenderers.Length; ++i)
                _particleRenderers[i].enabled = false;
        }
    }

    /// <summary>
    /// Each material keeps its own alpha, so a tint does not undo a fade.
    /// </summary>
    private void SetMaterialColorRGB(float r, float g, float b)
    {
        _currentMaterialColor.r = r;
        _currentMaterialColor.g = g;
        _currentMaterialColor.b = b;

        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            if( false == _meshRenderers[ i ].material.HasProperty( NsShaderPropertyID.Color ) )
                continue;

            var color = _meshRenderers[i].material.color;
            color.r = r;
            color.g = g;
            color.b = b;
            _meshRenderers[i].material.color = color;
        }
    }

    /// <summary>
    /// Keeps each material's current alpha and first kills its color tween without completing it.
    /// _currentMaterialColor becomes white whatever the snapshot colors are.
    /// </summary>
    public void RestoreMaterialColorRGB( bool isSmooth = false )
    {
        _currentMaterialColor.r = 1f;
        _currentMaterialColor.g = 1f;
        _currentMaterialColor.b = 1f;

        for( int i = 0; i < _meshRenderers.Length; ++i )
        {
            if( false == _meshRenderers[ i ].material.HasProperty( NsShaderPropertyID.Color ) )
                continue;

            if (DG.Tweening.DOTween.IsTweening(_meshRenderers[ i ].material))
            {
                _meshRenderers[ i ].material.DOKill(false);
            }

            var color = _defaultMaterial[i].color;
            color.a = _meshRenderers[ i ].material.color.a;

            if( isSmooth )
            {
                _meshRenderers[ i ].material.DOColor( color, 0.1f);
            }
            else
            {
                _meshRenderers[i].material.color = color;
            }
        }
    }

    public void RestoreMaterialColorAlpha()
    {
        if(_isAlphaProcess)
        {
            NsCoroutine.KillCoroutine(_fadeAlphaCoroutine);
            _fadeAlphaCoroutine = null;
        }
        _currentMaterialColor.a = 1.0f;

        for( int i = 0; i < _meshRenderers.Length; ++i )
        {
            if (false == _meshRenderers[i].material.HasProperty(NsShaderPropertyID.Color))
                continue;

            var color = _meshRenderers[ i ].material.color;
            color.a = _defaultMaterial[ i ].color.a;
            _meshRenderers[ i ].material.color = color;
            _meshRenderers[ i ].shadowCastingMode = _defaultCastShadow[ i ];
            _meshRenderers[ i ].material.renderQueue = _defaultMaterial[ i ].renderQueue;
        }

        if( _particleRenderers != null )
        {
            for( int i = 0; i < _particleRenderers.Length; ++i )
                _particleRenderers[ i ].enabled = true;
        }
    }

    public void SetShake(Vector3 dir)
    {
        SetShake(_shakeLength, _shakeVelocity, _shakeMaxTime, dir);
    }

    /// <summary>
    /// Ignored while a shake is running, so repeated hits neither restart nor stack it.
    /// </summary>
    public void SetShake(float distance, float velocity, float time, Vector3 dir)
    {
        if(_shakeManager.isShaking)
        {
            return;
        }

        _shakeManager.Initialize(distance, velocity, time, dir, _model.transform);
        _shakeCoroutine = NsCoroutine.RunCoroutine( UpdateShake(), null );
    }

    private IEnumerator<float> UpdateShake()
    {
        while (_shakeManager.isShaking)
        {
            _shakeManager.Update(Time.deltaTime);
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Refreshes the rim flags afterwards because the new shader may lack the rim property.
    /// </summary>
    public void SetShader(Shader shader)
    {
        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            _meshRenderers[i].material.shader = shader;
        }

        CheckValidMaterial();
    }

    public void ResetShader()
    {
        for (int i = 0; i < _meshRenderers.Length; ++i)
        {
            _meshRenderers[i].material.shader = _defaultMaterial[i].shader;
        }

        CheckValidMaterial();
    }

    public void SetActiveRender(bool isActive)
    {
        foreach (var renderer in _meshRenderers)
        {
            renderer.enabled = isActive;
        }

        if( _particleRenderers != null )
        {
            foreach( var renderer in _particleRenderers )
            {
                renderer.enabled = isActive;
            }
        }
    }

    public void SetVisibleNode(string nodeName, bool isVisible)
    {
        // Here true brings back a node hidden earlier: it is shown again and dropped from the
        // list. Only the first match by name is handled.
        if (isVisible)
        {
            for (int i = 0; i < _hideNodes.Count; ++i)
            {
                if (_hideNodes[i].name.Equals(nodeName))
                {
                    _hideNodes[i].gameObject.SetActive(isVisible);
                    // Removing during the loop is harmless because the method returns right away.
                    _hideNodes.Remove(_hideNodes[i]);
                    return;
                }
            }
        }
        else
        {
            // Here false hides the named node and keeps it so ResetModel can show it again.
            Transform node = null;
            NsFindComponent.FindTransformByName(_model, nodeName, out node);
            if (node)
            {
                node.gameObject.SetActive(isVisible);
                // Hiding the same node twice adds it twice; showing it then removes one entry,
                // while ResetModel shows all.
                _hideNodes.Add(node);
            }
        }
    }

    public void SetInvincibleFx(bool enable)
    {
        _colorEffector.SetEnable(enable);
    }

    /// <summary>
    /// When false, each snapshot material is assigned back with its shadow mode, and the keywords
    /// that turn dissolve off are set.
    /// </summary>
    public void SetDissolve(bool enable)
    {
        if (enable)
        {
            for (int i = 0; i < _meshRenderers.Length; ++i)
            {
                // 다른 쉐이더를 사용하고 있을 수 있으므로 텍스처를 백업해둔다.
                var tex = _meshRenderers[i].material.GetTexture(NsShaderPropertyID.MainTexture);
                _meshRenderers[i].material = _dissolveMaterial;
                _meshRenderers[i].material.SetTexture(NsShaderPropertyID.MainTexture, tex);
                _meshRenderers[i].shadowCastingMode = ShadowCastingMode.Off;
            }
            _dissolveCoroutine = NsCoroutine.RunCoroutine(CoroutineDissolveIntensity());
        }
        else
        {
            for (int i = 0; i < _meshRenderers.Length; ++i)
            {
                if( _meshRenderers[i].material != _defaultMaterial[i] )
                {
                    _meshRenderers[i].material = _defaultMaterial[i];
                }
                _meshRenderers[i].shadowCastingMode = _defaultCastShadow[i];

                _meshRenderers[i].material.EnableKeyword(NsShaderKeyword.DisableDissolve);
                _meshRenderers[i].material.DisableKeyword(NsShaderKeyword.EnbaleDissolve);
            }
        }
    }

    /// <summary>
    /// Adds each frame's delta time, so the last value written is the first total at or above 1.0.
    /// At 60 fps that is about 60 frames, possibly slightly above 1.
    /// </summary>
    private IEnumerator<float> CoroutineDissolveIntensity()
    {
        float duration = 1.0f;
        float accum = 0.0f;
        for( ; ; )
        {
            accum += Time.deltaTime;

            for (int i = 0; i < _meshRenderers.Length; ++i)
            {
                _meshRenderers[i].material.SetFloat(NsShaderPropertyID.DissolveIntensity, accum);
            }
            if (accum >= duration)
            {
                break;
            }
            yield return 0.0f;
        }
        _dissolveCoroutine = null;
    }
}
