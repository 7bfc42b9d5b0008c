/*
 * Base for every pooled buff. StartBuff binds the owner through a weak reference, copies the
 * indices, type and duration from the script, and launches the optional effect. NsBuffManager then
 * ticks Update and DecreaseTime each frame, and EndBuff removes the effect. Subclasses call the
 * base first and then add their own start and end work.
 */
using UnityEngine;
using System;

public class NsBuff : IExPoolObject {
	/// <summary>
	/// The reference is weak, so a buff parked in the pool does not keep its old owner alive.
	/// _owner is null before StartBuff, after Deactive, or once the target has been collected.
	/// </summary>
	protected WeakReference _ownerRef = null;
	protected float _buffTime = 0.0f;

	public BuffType buffType {
		get;
		protected set;
	}

	protected NsBaseObject _owner {
		get {
			if (null == _ownerRef) {
				return null;
			}
			return _ownerRef.Target as NsBaseObject;
		}
	}

	public int groupIndex {
		get;
		protected set;
	}

	public int buffIndex {
		get;
		protected set;
	}

	public int effectIndex {
		get;
		protected set;
	}

	public float buffTime {
		get {
			return _buffTime;
		}
	}

	public void Initialize(object data) {

	}

	public virtual void Destroy() {

	}

	public virtual void Deactive() {
		// EndBuff runs while the owner can still be reached, so the effect removal happens before
		// the reference is cleared.
		EndBuff();
		_ownerRef = null;
	}

	public virtual void StartBuff(NsBaseObject target, NsBuffScript info, int inGroupIndex, int inGroupBuffIndex, int effect) {
		_ownerRef = new WeakReference(target);

		groupIndex = inGroupIndex;
		buffIndex = inGroupBuffIndex;
		buffType = info.buffType;
		effectIndex = effect;
		_buffTime = info.time;

		// An effect index of -1 means no effect. EndBuff and SetAlpha skip their work on the same
		// value.
		if (effectIndex != -1) {
			NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(effectIndex, _owner, false);
		}
	}

	public virtual void EndBuff() {
		if (effectIndex != -1
		    && null != _owner)
		{
			NsSingletonBehaviour<NsEffectManager>.instance.RemoveEffectSmooth(effectIndex, _owner.gameID);
		}
	}

	public virtual void Update() {
		
	}

	public void SetAlpha(float alpha) {
		if (effectIndex != -1
		    && null != _owner)
		{
			NsSingletonBehaviour<NsEffectManager>.instance.SetAlpha(_owner.gameID, effectIndex, alpha);
		}
	}

	public void DecreaseTime(float time) {
		_buffTime -= time;
	}

}
