/*
 * Keeps one pool per BuffType, created on first use. ActiveObject creates a type's pool on its
 * first request and takes a buff from it. DeactiveObject returns a buff to its type's pool. Reset
 * and Destroy pass through to every pool.
 */
using System.Collections.Generic;

using UnityEngine;

public class NsBuffPoolManager {
	public Dictionary<BuffType, NsBuffPool> _poolMap;

	public NsBuffPoolManager() {
		_poolMap = new Dictionary<BuffType, NsBuffPool>();
	}

	public NsBuff ActiveObject(BuffType buffType) {
		NsBuffPool pool;
		if (!_poolMap.TryGetValue(buffType, out pool)) {
			pool = new NsBuffPool();
			pool.Initialize(1, buffType);
			_poolMap.Add(buffType, pool);
		}

		return pool.Active();
	}

	public void DeactiveObject(NsBuff buff) {
		NsBuffPool pool;
		// A buff whose type has no pool is ignored.
		if (!_poolMap.TryGetValue(buff.buffType, out pool)) {
			return;
		}
			
		pool.DeActive(buff);
	}

	public void Reset() {
		foreach (KeyValuePair<BuffType, NsBuffPool> pair in _poolMap) {
			pair.Value.Reset();
		}
	}

	public void Destroy() {
		foreach (KeyValuePair<BuffType, NsBuffPool> pair in _poolMap) {
			pair.Value.Destroy();
		}

		_poolMap.Clear();
	}
}
