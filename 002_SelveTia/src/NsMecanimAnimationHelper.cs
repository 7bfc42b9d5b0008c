/*
 * Mecanim helper working on animator layer 0. It caches the current state info, crossfades by
 * state name, and remembers the last requested state for replay, seeking and index lookups. Update
 * flags the end of a non-looping clip when the next frame would wrap past its end. Clip lookups go
 * through an override controller built from the animator's controller.
 */
using UnityEngine;

public class NsMecanimAnimationHelper : NsAnimationHelper {
	private Animator _animator = null;
	/// <summary>
	/// Refreshed in Update and SetAnimation. The getters and SetTime read this cached copy.
	/// </summary>
	private AnimatorStateInfo _currAnimInfo;

	private bool _isEndAnimation = false;

	private AnimatorOverrideController _clipController;
	/// <summary>
	/// The last state name passed to SetAnimation. SetNormalizedTime(float), SetTime and
	/// RewindCurrent replay it, and GetCurrAniIndex parses it.
	/// </summary>
	private string _aniName = string.Empty;

	private void Awake() {
		_animator = GetComponent<Animator>();
		_currAnimInfo = _animator.GetCurrentAnimatorStateInfo(0);
		_isEndAnimation = false;

		// Used only to list the controller's original clips for FindAnimationClip.
		_clipController = new AnimatorOverrideController();
		_clipController.runtimeAnimatorController = _animator.runtimeAnimatorController;

		_aniName = string.Empty;
	}

	private void Start() {

	}

	private void Update() {
		_currAnimInfo = _animator.GetCurrentAnimatorStateInfo(0);
		
		// Looping states and blends in transition never set the end flag.
		if (_currAnimInfo.loop) {
			return;
		}
		
		if (_animator.IsInTransition(0)) {
			return;
		}

		// Predicts the fraction one frame ahead. With length 1.0, normalized time 0.98 and delta
		// 0.033, the fraction is 0.98 now and 0.013 next, so the wrap marks the end. The flag
		// stays set until the next SetAnimation.
		float prevTime = _currAnimInfo.normalizedTime % 1.0f;
		float currTime = _currAnimInfo.normalizedTime * _currAnimInfo.length + Time.deltaTime;
		currTime = (currTime / _currAnimInfo.length) % 1.0f;

		if (prevTime > currTime) {
			_isEndAnimation = true;
		}

	}

	public override bool SetAnimation(AnimationIndex index, float fadeTime, bool isPlayBackward = false) {
		return SetAnimation(index.ToString(), fadeTime, isPlayBackward);
	}

	public override bool SetAnimation(string name, float fadeTime, bool isPlayBackward = false) {
		_aniName = name;

		// Clears the offset built up by UpdateDeltaPosition before the new state starts.
		gameObject.transform.localPosition = Vector3.zero;
		_isEndAnimation = false;

		_currAnimInfo = _animator.GetCurrentAnimatorStateInfo(0);
		// CrossFade takes the fade as a fraction of the current state's length, so a 0.2 s fade
		// over a 2 s state gives 0.1.
		float fadeNormalizedTime = fadeTime / _currAnimInfo.length;
		
		// NOTE 0.0 애니매이션이면 NaN오류 발생.
		if (_currAnimInfo.length == 0.0f) fadeNormalizedTime = 0.0f;

		_animator.CrossFade(name, fadeNormalizedTime, 0, 0.0f);

		return true;
	}

	public override void SetAnimationSpeed(float speed) {
		_animator.speed = speed;
	}

	public override float GetAnimationSpeed() {
		return _animator.speed;
	}

	public override void SetNormalizedTime(string name, float normalizeTime) {
		_animator.Play(name, 0, normalizeTime);
	}

	public override void SetNormalizedTime(float normalizeTime) {
		_animator.Play(_aniName, 0, normalizeTime);
	}

	public override void SetTime(float time) {
		// Converts seconds into a fraction using the cached state length.
		_animator.Play(_aniName, 0, time / _currAnimInfo.length);
	}

	public override float GetTime() {
		return (float)(0.0 / 1000.0f);
	}

	public override AnimationClip GetCurAniClip(AnimationIndex index) {
		return FindAnimationClip(index.ToString());
	}

	public override float GetNormalizeTime() {
		return _currAnimInfo.normalizedTime;
	}

	public override float GetLength() {
		return _currAnimInfo.length;
	}

	public override bool IsLoop() {
		return _currAnimInfo.loop;
	}

	public override bool IsEndAnimation() {
		return _isEndAnimation;
	}

	public override void SetFloat(string name, float value) {
		_animator.SetFloat(name, value);
	}
	
	public override void SetInteger(string name, int value) {
		_animator.SetInteger(name, value);
	}
	
	public override void SetBool(string name, bool value) {
		_animator.SetBool(name, value);
	}

	public override Vector3 GetDeltaPosition() {
		return _animator.deltaPosition;
	}

	public override AnimationIndex GetCurrAniIndex() {
		return NsStringUtil.ToEnum<AnimationIndex>(_aniName, AnimationIndex.Idle);
	}

	public override void UpdateDeltaPosition() {
		if (_animator.IsInTransition(0)) {
			return;
		}

		// Adds the animator's root delta to the world position; this step is skipped during
		// transitions.
		gameObject.transform.position += _animator.deltaPosition;
	}

	public override Vector3 GetCOMPosition() {
		return _animator.bodyPosition;
	}

	public override float GetAnimationLength(AnimationIndex index) {
		AnimationClip clip = FindAnimationClip(index.ToString());
		
		if (null == clip) {
			NsLog.Error("[Animation] Cannot find Animation clip. index: {0}", index);
			return 0.0f;
		}
		
		return clip.length;
	}

	public override float GetAnimationLength() {
		return _currAnimInfo.length;
	}
	
	public override bool IsExist(AnimationIndex index) {
		AnimationClip clip = FindAnimationClip(index.ToString());

		if (null == clip) {
			return false;
		}
		
		return true;
	}

	public override void RewindCurrent() {
		_animator.Play(_aniName, 0, 0);
	}

	public AnimationClip FindAnimationClip(string name) {
		// Matches on the original clip name, so an index resolves only when a clip has exactly
		// that enum name.
		foreach (var clipPair in _clipController.clips) {
			if (name == clipPair.originalClip.name) {
				return clipPair.originalClip;
			}
		}
		return null;
	}

	public override void SetEnable(bool enable) {
		_animator.enabled = enable;
	}
}
