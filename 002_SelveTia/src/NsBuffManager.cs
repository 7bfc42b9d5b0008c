/*
 * Per-object MonoBehaviour that owns the running buffs. StartBuff takes a buff of the script's
 * type from the shared pool manager, starts it on the owner given to InitSetting, and tracks it.
 * Update counts each buff down by the frame delta and returns expired buffs to the pool. Every
 * removal path ends in RemoveBuff(NsBuff) or RemoveAllBuff. InitSetting must run before StartBuff,
 * because buffs start on _owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsBuffManager : MonoBehaviour {
	private List<NsBuff> _activeBuffList = null;
	private NsBaseObject _owner;

	private void Awake() {
		_activeBuffList = new List<NsBuff>();
	}

	private void OnDestroy() {
		RemoveAllBuff();
	}

	public void Deactive() {
		RemoveAllBuff();
	}

	private void Update() {
		int count = _activeBuffList.Count;
		// The loop walks backward, so removing the current entry does not shift entries that have
		// not been visited yet.
		for (int i = count - 1; i >= 0; --i) {
			_activeBuffList[i].Update();

			_activeBuffList[i].DecreaseTime(Time.deltaTime);

			// A buff with time 2.0 at 60 fps lasts about 120 frames. A buff with time zero or less
			// expires on its first tick.
			if (_activeBuffList[i].buffTime <= 0.0f) {
				RemoveBuff(_activeBuffList[i]);
			}
		}
	}

	public bool InitSetting(NsBaseObject owner) {
		_owner = owner;
		return true;
	}

	public void StartBuff(NsBuffScript buffScript, int groupIndex, int buffIndex) {
		NsBuff buff = NsSingletonManaged<NsClientObjectManager>.instance.buffPoolManager.ActiveObject(buffScript.buffType);
		buff.StartBuff(_owner, buffScript, groupIndex, buffIndex, buffScript.effectIndex);

		_activeBuffList.Add(buff);

		// 버프 화면 흔들기
		if (buffScript.buffCameraIndex != -1) {
			if (NsSingletonManaged<NsMyInfo>.instance.IsMyCharacter(_owner.gameID)) {
				NsSingletonBehaviour<NsCameraManager>.instance.UpdateShake(buffScript.buffCameraIndex);
			}
		}
	}

	public void RemoveBuff(int groupIndex) {
		// FindAll copies the matches first, so RemoveBuff can change _activeBuffList while the
		// loop runs.
		List<NsBuff> buffList = _activeBuffList.FindAll(delegate(NsBuff target) {
			if (groupIndex == target.groupIndex) {
				return true;
			}
			return false;
		});

		for (int i = 0; i < buffList.Count; ++i) {
			NsBuff buff = buffList[i];
			if (null != buff) {
				RemoveBuff(buff);
			}
		}
	}

	public void RemoveBuff(int groupIndex, int buffIndex) {
		NsBuff buff = _activeBuffList.Find(delegate(NsBuff target) {
			if (groupIndex == target.groupIndex
			    && buffIndex == target.buffIndex) {
				return true;
			}
			return false;
		});

		if (null == buff) {
			return;
		}

		RemoveBuff(buff);
	}

	public void RemoveBuff(NsBuff buff) {
		NsSingletonManaged<NsClientObjectManager>.instance.buffPoolManager.DeactiveObject(buff);
		_activeBuffList.Remove(buff);
	}

	public void RemoveAllBuff() {
		// Count is read once, and the list is cleared after the loop rather than entry by entry.
		for (int count = _activeBuffList.Count, i = 0; i < count; ++i) {
			NsBuff buff = _activeBuffList[i];
			buff.Destroy();

			NsSingletonManaged<NsClientObjectManager>.instance.buffPoolManager.DeactiveObject(buff);
		}

		_activeBuffList.Clear();
	}

	public bool IsActiveBuff(BuffType buffType) {
		NsBuff buff = _activeBuffList.Find(delegate(NsBuff target) {
			if (buffType == target.buffType) {
				return true;
			}
			return false;
		});

		if (null == buff) {
			return false;
		}

		return true;
	}

	public void SetAlpha(float alpha) {
		for (int i = 0; i < _activeBuffList.Count; ++i) {
			_activeBuffList[i].SetAlpha(alpha);;
		}
	}
}
