/*
 * Owns a character's skill slots and routes skill use through them. Ordinary slots live in an
 * NsSkillSlotSet: _baseSet is built from the character's skill set script, and ChangeSet can point
 * _currSet at another set while the base set keeps ticking. Slots from Special0 up to MaxSkillSlot
 * come from a separate common list instead. UseSkill resolves the slot for an index, swaps in a
 * combo follow-up slot when the previous use reserved a different skill, records the result as
 * _currSlot, and applies its buff and sound; CheckInput, OnEndAnimation and the event forwarders
 * use the same lookup. Initialize must run before InitSetting or any lookup, because both set
 * fields start null.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsSkillManager {
    private readonly NsCharacterObject  _owner;
    private NsSkillSlotSet              _baseSet;
    private NsSkillSlotSet              _currSet;
    private List<NsSkillSlot>           _commonSkillList;
    /// <summary>
    /// Slot index whose input CheckInput accepted, or whose skill changed at animation end.
    /// InitSetting sets it back to None.
    /// </summary>
    private SkillSlot                   _reservedSlotIndex;
    /// <summary>
    /// Slot last used by UseSkill, read by the combo queries. It is null after InitSetting until a
    /// skill is used.
    /// </summary>
    private NsSkillSlot                 _currSlot;

    public NsSkillManager(NsCharacterObject owner) {
        _owner              = owner;
        _commonSkillList    = new List<NsSkillSlot>();
    }

    #region [public property]
    public int currSkillSetIndex {
        get { return _currSet.skillSetIndex; }
    }

    public NsCharacterObject owner {
        get { return _owner; }
    }

    public SkillSlot reservedSlotIndex {
        get { return _reservedSlotIndex; }
    }

    public NsSkillSlot currSlot {
        get { return _currSlot; }
    }
    #endregion

    #region [public function]
    public void Initialize() {
        _baseSet    = new NsSkillSlotSet(this);
        _currSet    = _baseSet;
    }

    public void Destroy() {
        
    }

    public void Deactive() {
        _baseSet.DeActive();
        // The current set is deactivated separately only when it is a different object, so base
        // slots are not returned to the pool twice.
        if(_baseSet != _currSet) {
            _currSet.DeActive();
        }
        for (int i = 0; i < _commonSkillList.Count; i++) {
            NsSkillSlot.DeActiveSlot(_commonSkillList[i]);
        }
        _commonSkillList.Clear();
    }

    public bool InitSetting(int skillSetIndex) {
        // caching scirpt info
        NsSkillSetScript script = NsSingletonManaged<NsScriptManager>.instance.GetSkillSetScript(skillSetIndex);
        if (null == script) {
            NsLog.Error("Cannot find SkillSetScript. index: {0}", skillSetIndex);
            return false;
        }

		_baseSet.InitSetting(script);
        _currSet    = _baseSet;

        _reservedSlotIndex  = SkillSlot.None;
        _currSlot           = null;

        // Only the Special0 skill goes into the common list, and it is stored with Special0 as
        // its slot index.
        NsSkillSlot act = NsSkillSlot.CreateSkillSlot(script.slotSkills[(int)SkillSlot.Special0], true, SkillSlot.Special0, _owner);
        if (null != act) {
            _commonSkillList.Add(act);
        }

        return true;
    }

    public void Update(float deltaTime) {
        _baseSet.Update(deltaTime);
        
        // An alternate set is ticked as well. The comparison is by set index, so a current set
        // with the base index is not ticked a second time.
        if (_baseSet.skillSetIndex != _currSet.skillSetIndex) {
            _currSet.Update(deltaTime);
        }

        for (int i = 0; i < _commonSkillList.Count; i++) {
            NsSkillSlot act = _commonSkillList[i];
            act.Update(deltaTime);
            // Base common slots stay in the list. Non-base ones, such as the follow-ups UseSkill
            // inserts, go back to the pool once timed out, and i-- keeps the loop from skipping
            // the entry that shifts into place.
            if (!act.isBase && act.IsTimeOut()) {
                NsSkillSlot.DeActiveSlot(act);
                _commonSkillList.RemoveAt(i--);
            }
        }
    }

    public NsSkillSlot UseSkill(SkillSlot slotIndex) {
        NsSkillSlot skillSlot = GetSkillSlot(slotIndex);
        if (null == skillSlot) {
            return null;
        }
        // 기본 스킬이 사용된 스킬슬롯이라면 새로운 스킬슬롯 생성.
        if (skillSlot.IsSkillChanged()) {
            // The new slot replaces the entry in the current set; for a common slot it goes first in
            // the common list until it times out.
            skillSlot = NsSkillSlot.CreateSkillSlot(skillSlot.reservedSkillID, false, slotIndex, _owner);
            if (!IsCommonSkillSlot(slotIndex)) {
                _currSet.SetSkillSlot(slotIndex, skillSlot);
            }
            else if (null != skillSlot) {
                _commonSkillList.Insert(0, skillSlot);
            }
        }
        else if (!skillSlot.IsInputCheckTime()) {
            NsSkillSlot restoreSkillSlot = _currSet.RestoreSlot(slotIndex);
            if(null != restoreSkillSlot) {
                skillSlot = restoreSkillSlot;
            }
        }

        // CreateSkillSlot returns null for a -1 skill or a missing script, and then nothing is
        // used.
        if (null == skillSlot) {
            return null;
        }
        skillSlot.UseSkill();
        _currSlot   = skillSlot;

        _owner.ApplyBuff(skillSlot.script.buffIndex, -1);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX(skillSlot.script.sound, 1.0f);

        return _currSlot;
    }

    public NsSkillSlot GetSkillSlot(SkillSlot slotIndex) {
        if (IsCommonSkillSlot(slotIndex)) {
            return GetCommonSkillSlot(slotIndex);
        }
        return _currSet.GetSkillSlot(slotIndex);
    }

    public bool IsCoolTime(SkillSlot slotIndex) {
        NsSkillSlot skillSlot = GetSkillSlot(slotIndex);
        if(null == skillSlot) {
            return false;
        }
        return skillSlot.IsCoolTime();
    }

    public void ChangeSet(NsSkillSetScript script) {
        
        for (int i = 0; i < _commonSkillList.Count; i++) {
            NsSkillSlot skillSlot = _commonSkillList[i];
            skillSlot.OnChangeSkillSet();
        }

        _currSet.OnChangeSkillSet();
        // An alternate set's non-base and base slots go back to the pool before it is dropped. A
        // base set is only told of the change.
        if(_baseSet.skillSetIndex != _currSet.skillSetIndex) {
            _currSet.DeActive();
        }

        _currSet = null;
        // Switching back to the base set's index reuses _baseSet; any other index builds a fresh
        // set from the script.
        if(_baseSet.skillSetIndex == script.index) {
            _currSet = _baseSet;
        }
        else {
            _currSet = new NsSkillSlotSet(this);
            _currSet.InitSetting(script);
        }
    }

    public bool CheckNextCombo() {
        if(null == _currSlot) {
            return false;
        }
        return _currSlot.CheckInput();
    }

    public int GetNextComboSkillIndex() {
        if(null == _currSlot) {
            return -1;
        }
        return _currSlot.GetNextComboSkillIndex();
    }

    public void SetForceNextComboToCurrentSlot(int skillIndex) {
        // Expects _currSlot to be set. Overwriting the reserved ID makes IsSkillChanged true, so
        // the next UseSkill on that index creates a slot for skillIndex.
        _currSlot.reservedSkillID = skillIndex;
    }

    public bool CheckInput(SkillSlot slotIndex) {
        NsSkillSlot skillSlot   = GetSkillSlot(slotIndex);
        if(null != skillSlot && skillSlot.CheckInput()) {
            // Records which slot accepted input so the caller can read reservedSlotIndex.
            _reservedSlotIndex  = slotIndex;
            return true;
        }
        return false;
    }

    public SkillSlot GetSlotIndexByKeyEvent(NsKeyEvent keyEvent) {
        SkillSlot slotIndex = SkillSlot.None;
        // Checks the keys in a fixed order (attack, skill 0, skill 1, special); the first one
        // pressed wins, and None is returned if none is.
        if(keyEvent.IsInputAttack()) {
            slotIndex   = SkillSlot.Attack;
        }
        else if(keyEvent.IsInputSkill0()) {
            slotIndex   = SkillSlot.Skill0;
        }
        else if(keyEvent.IsInputSkill1()) {
            slotIndex   = SkillSlot.Skill1;
        }
        else if(keyEvent.IsInputSpecial()) {
            slotIndex   = SkillSlot.Special0;
        }
        return slotIndex;
    }

    public void ResetAllSlots() {
        _currSet.Reset();
    }

    public void OnEndAttackState(SkillSlot slotIndex) {
        NsSkillSlot skillSlot = GetSkillSlot(slotIndex);
        if (null == skillSlot) {
            return;
        }
        skillSlot.OnEndAttackState();
    }
    #endregion

    #region [private function]
    public bool IsCommonSkillSlot(SkillSlot slotIndex) {
        // Relies on enum order: every value from Special0 up to but not including MaxSkillSlot is
        // served from the common list.
        if(SkillSlot.Special0 <= slotIndex && SkillSlot.MaxSkillSlot > slotIndex) {
            return true; 
        }
        return false;
    }

    public NsSkillSlot GetCommonSkillSlot(SkillSlot slotIndex) {
        NsSkillSetScript script = NsSingletonManaged<NsScriptManager>.instance.GetSkillSetScript(_currSet.skillSetIndex);
        // A -1 entry in the current set's script means the slot has no skill, so null is returned
        // even if the list holds a slot for that index. Otherwise the first matching entry wins,
        // which is the newest follow-up because UseSkill inserts at index 0.
        if (-1 == script.slotSkills[(int)slotIndex]) {
            return null;
        }
        
        return _commonSkillList.Find((NsSkillSlot slot) => { return slot.slotIndex == slotIndex; });
    }

    /// <summary>
    /// 애니매이션이 종료될 때.
    /// </summary>
    public void OnEndAnimation(SkillSlot index) {
        NsSkillSlot skillSlot   = GetSkillSlot(index);
        if (null != skillSlot) {
            skillSlot.OnEndAnimation();
            // After the end-of-animation actions run, a slot whose reserved skill now differs from
            // its own is marked so that its follow-up can be used.
            if(skillSlot.IsSkillChanged()) {
                _reservedSlotIndex   = index;
            }
        }
    }

    /// <summary>
    /// 공격해서 타격이 일어났을 때.
    /// </summary>
    public void OnHit(SkillSlot index, NsBaseObject victime) {
        NsSkillSlot skillSlot   = GetSkillSlot(index);
        if (null != skillSlot) {
            skillSlot.OnHit(victime);
        }
    }

    /// <summary>
    /// 피격 당했을 때.
    /// </summary>
    public void OnBeHit(SkillSlot index, NsBaseObject attacker) {
        NsSkillSlot skillSlot   = GetSkillSlot(index);
        if (null != skillSlot) {
            skillSlot.OnBeHit(attacker);
        }
    }

    /// <summary>
    /// 이펙트가 실행됐을 때.
    /// </summary>
    public void OnUse(SkillSlot index) {
        NsSkillSlot skillSlot   = GetSkillSlot(index);
        if (null != skillSlot) {
            skillSlot.OnUse();
        }
    }

    /// <summary>
    /// 입력됐을 때.
    /// </summary>
    public void OnComboInput(SkillSlot index) {
        NsSkillSlot skillSlot   = GetSkillSlot(index);
        if (null != skillSlot) {
            skillSlot.OnComboInput();
        }
    }
    #endregion
}
