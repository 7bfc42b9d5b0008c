/*
 * Keeps a first-in first-out queue of reserved attack ids, a record of the last collision (attack
 * id, attacker id, victim id) and a count of the attacks still to process in the current batch.
 * Callers set the batch size with SetNumThisTimeAttack, call NotifyProcessedAttack once per
 * attack, then poll IsAllAttackProcessed.
 */
using System.Collections.Generic;

public class NsAttackEventManager {

	private Queue<uint> _reservedId;
	private uint _lastAttackId;
	private int _lastAttackerId;
	private int _lastVictimId;

	private int _numThisTimeAttack;

	public NsAttackEventManager() {
		_reservedId = new Queue<uint>();
		ResetLastCollision();
	}

	public uint lastAttackId {
		get { return _lastAttackId; }
	}

	public int lastAttackerId {
		get { return _lastAttackerId; }
	}
	
	public int lastVictimId {
		get { return _lastVictimId; }
	}
	
	public void PushAttack(uint id) {
		_reservedId.Enqueue(id);
	}
	
	public uint PopAttack() {
		if (0 < _reservedId.Count) {
			return _reservedId.Dequeue();
		} else {
			// uint.MaxValue is also the value ResetLastCollision uses for "no last collision", so
			// an empty queue and a cleared record share this sentinel.
			return uint.MaxValue;
		}
	}

	public void SetSaveLastCollision(uint attackId, int attackerId, int victimId) {
		_lastAttackId = attackId;
		_lastAttackerId = attackerId;
		_lastVictimId = victimId;
	}

	public void Reset() {
		ResetLastCollision();
		_reservedId.Clear();
	}

	public void ResetLastCollision() {
		_lastAttackId = uint.MaxValue;
		_lastAttackerId = -1;
		_lastVictimId = -1;
	}

	public bool IsExistLastCollision() {
		return (uint.MaxValue != _lastAttackId);
	}

	public void SetNumThisTimeAttack(int num) {
		// The error is only logged and the new count still replaces the old one, so any
		// unprocessed remainder of the earlier batch is dropped.
		if (0 != _numThisTimeAttack) {
			NsLog.Error("error - SetNumThisTimeAttack number is not yet processed");
		}
		_numThisTimeAttack = num;
	}

	public void NotifyProcessedAttack() {
		_numThisTimeAttack--;
		if (0 > _numThisTimeAttack) {
			NsLog.Error("error - NotifyProcessedAttack number is over");
		}
	}

	public bool IsAllAttackProcessed() {
		// True only at exactly zero, so a count driven below zero by extra notifications reads as
		// unfinished.
		return (0 == _numThisTimeAttack);
	}
}
