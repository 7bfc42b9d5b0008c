/*
 * MonoBehaviour front for a model's animation. On Awake it adds a legacy helper if the object has
 * no Animator and a Mecanim helper otherwise. Every public method forwards to that helper. Each
 * frame it applies the animation's delta position to the model unless isRootMotion is set.
 */
using UnityEngine;

public class NsModelAnimationManager : MonoBehaviour {
	private NsAnimationHelper _helper = null;

	public NsAnimationHelper helper {
		get {
			return _helper;
		}
	}

	public bool isRootMotion {
		get;
		set;
	}

	private void Awake() {
		Animator animator = GetComponent<Animator>();
		// The helper is chosen once in Awake, so adding an Animator later does not switch helpers.
		if (null == animator) {
			_helper = gameObject.AddComponent<NsLegacyAnimationHelper>();
		}
		else {
			_helper = gameObject.AddComponent<NsMecanimAnimationHelper>();
		}

		// This only logs; the forwarding methods below do not check _helper for null.
		if (null == _helper) {
			NsLog.Error("[AnimationManager] Cannot add NsAnimationHelper component!");
		}
	}

	private void Start() {

	}

	private void Update() {
		// isRootMotion defaults to false, so the helper's delta is applied here every frame unless
		// a caller turns it on.
		if (false == isRootMotion) {
			UpdateModelDeltaPosition();
		}
	}

	public void SetAnimationSpeed(float speed) {
		_helper.SetAnimationSpeed(speed);
	}

	public float GetAnimatoinSpeed() {
		return _helper.GetAnimationSpeed();
	}

	public float GetNormalizeTime() {
		return _helper.GetNormalizeTime();
	}

	public void SetNormalizedTime(string name, float normalizeTime) {
		_helper.SetNormalizedTime(name, normalizeTime);
	}

	public void SetNormalizedTime(float normalizeTime) {
		_helper.SetNormalizedTime(normalizeTime);
	}

	public void SetTime(float time) {
		_helper.SetTime(time);
	}

	public float GetTime() {
		return _helper.GetTime();
	}

	public AnimationClip GetCurAniClip(AnimationIndex index) {
		return _helper.GetCurAniClip(index);
	}

	public bool SetAnimation(AnimationIndex index, float fadeTime, bool isBackward = false) {
		bool result = _helper.SetAnimation(index, fadeTime, isBackward);
		return result;
	}

	public bool SetAnimation(string aniName, float fadeTime, bool isBackward = false) {
		bool result = _helper.SetAnimation(aniName, fadeTime, isBackward);
		return result;
	}

	public Vector3 GetDeltaPosition() {
		return _helper.GetDeltaPosition();
	}

	public void UpdateModelDeltaPosition() {
		_helper.UpdateDeltaPosition();
	}

	public Vector3 GetCOMPosition() {
		return _helper.GetCOMPosition();
	}

	public float GetAnimationLength(AnimationIndex index) {
		return _helper.GetAnimationLength(index);
	}

	public float GetAnimationLength() {
		return _helper.GetAnimationLength();
	}

	/// <summary>
	/// For the Mecanim helper, this turns true one frame before a non-looping clip wraps and stays
	/// true until the next SetAnimation.
	/// </summary>
	public bool IsEndAnimation() {
		return _helper.IsEndAnimation();
	}

	public AnimationIndex GetCurrAniIndex() {
		return _helper.GetCurrAniIndex();
	}

	public bool IsExist(AnimationIndex index) {
		return _helper.IsExist(index);
	}

	public void RewindCurrent() {
		_helper.RewindCurrent();
	}

	public void SetEnable(bool enable) {
		_helper.SetEnable(enable);
	}

	public void SetFloat(string name, float value) {
		_helper.SetFloat(name, value);
	}

	public void SetInt(string name, int value) {
		_helper.SetInteger(name, value);
	}

	public void SetBool(string name, bool value) {
		_helper.SetBool(name, value);
	}
}
