/*
 * Holds ten skill slots for one skill set script in two parallel arrays. _baseSet keeps the slots
 * built from the script, every one marked base; _currSet starts out with the same objects but can
 * hold non-base slots placed there by SetSkillSlot. Update ticks each base slot and each non-base
 * current slot, and puts the base slot back once a non-base one times out. Restore, Reset and
 * DeActive return non-base slots to the pool before dropping them.
 */
using UnityEngine;

public class NsSkillSlotSet {
    /// <summary>
    /// Array indexes 0 to 9 map directly to SkillSlot values cast to int.
    /// </summary>
    private const int SlotCount = 10;

    private readonly NsSkillManager _manager;
    private int _skillSetIndex;
    private NsSkillSlot[]           _baseSet;
    private NsSkillSlot[]           _currSet;

    public NsSkillSlotSet(NsSkillManager manager) {
        _manager        = manager;
        _baseSet        = new NsSkillSlot[SlotCount];
        _currSet        = new NsSkillSlot[SlotCount];
    }

    #region [public property]
    public int skillSetIndex {
        get { return _skillSetIndex; }
    }
    #endregion

    #region [public function]
    public void InitSetting(NsSkillSetScript script) {
        _skillSetIndex            = script.index;
        for(int i = 0; i < SlotCount; i++) {
            // A -1 skill in the script leaves that index null in both arrays.
            NsSkillSlot skillSlot = NsSkillSlot.CreateSkillSlot(script.slotSkills[i], true, (SkillSlot)i, _manager.owner);
            _baseSet[i] = skillSlot;
            _currSet[i] = _baseSet[i];
        }
    }

    public void Update(float deltaTime) {
		for(int i = 0; i < SlotCount; i++) {
			if(null == _baseSet[i]) {
				continue;
			}
			NsSkillSlot skillSlot   = _baseSet[i];
	        skillSlot.Update(deltaTime);
		}

		for(int i = 0; i < SlotCount; i++) {
			if(null == _currSet[i]) {
				continue;
			}

			NsSkillSlot skillSlot   = _currSet[i];
			// Base slots were already ticked in the first loop; skipping them here keeps every
			// slot to one tick per frame.
			if(skillSlot.isBase) {
				continue;
			}
	        skillSlot.Update(deltaTime);
	        
	        if (skillSlot.IsTimeOut()) {
                _currSet[i] = RestoreSlot(_currSet[i], i);
	        }
        }
    }

    /// <summary>
    /// Returns the non-base slot to the pool and hands back the base slot for that index, which may
    /// be null.
    /// </summary>
    private NsSkillSlot RestoreSlot(NsSkillSlot slot, int slotIndex) {
        NsSkillSlot.DeActiveSlot(slot);
        slot = null;
        slot = _baseSet[slotIndex];
        return slot;
    }

    public NsSkillSlot RestoreSlot(SkillSlot slotIndex) {
        NsSkillSlot skill = GetSkillSlot(slotIndex);
        // An empty or base slot has nothing to restore, so null is returned.
        if (null == skill || skill.isBase) {
            return null;
        }
        return RestoreSlot(skill, (int)slotIndex);
    }

    public NsSkillSlot GetSkillSlot(SkillSlot slotIndex) {
        // Only None is rejected; any other value is cast straight to an array index.
        if (SkillSlot.None == slotIndex) {
            return null;
        }
        return _currSet[(int)slotIndex];
    }

    public void DeActive() {
		for(int i = 0; i < SlotCount; i++) {
			if(null == _currSet[i]) {
				continue;
			}
			// _currSet may hold base slots, so only non-base ones are pooled here; base slots are
			// pooled once, in the second loop.
			if(!_currSet[i].isBase) {
		        NsSkillSlot.DeActiveSlot(_currSet[i]);
		        _currSet[i] = null;
			}
        }
        
		for(int i = 0; i < SlotCount; i++) {
			if(null == _baseSet[i]) {
				continue;
			}
	        NsSkillSlot.DeActiveSlot(_baseSet[i]);
	        _baseSet[i] = null;
        }
    }

    public void SetSkillSlot(SkillSlot slotIndex, NsSkillSlot slot) {
        _currSet[(int)slotIndex] = slot;
    }

    public void Reset() {
        for (int i = 0; i < SlotCount; i++) {
            if (null != _currSet[i] && !_currSet[i].isBase) {
                NsSkillSlot.DeActiveSlot(_currSet[i]);
            }
        }
        // Copies the base references back over every current entry.
        System.Array.Copy(_baseSet, _currSet, SlotCount);
    }

    public void OnChangeSkillSet() {
		for(int i = 0; i < SlotCount; i++) {
			if(null == _currSet[i]) {
				continue;
			}
	        NsSkillSlot skillSlot   = _currSet[i];
	        skillSlot.OnChangeSkillSet();
		}
    }
    #endregion
}
