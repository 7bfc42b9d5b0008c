/*
 * Tracks one skill slot's timing: its cool time, the time since last use, whether its animation is
 * still active, and which skill the next press should fire. Slots come from a pool through
 * CreateSkillSlot and go back through DeActiveSlot, and InitSetting with Reset prepares them.
 * _reservedSkillID holds the combo state: it equals the script's skillID when idle, is -1 right
 * after UseSkill, and any other ID makes IsSkillChanged true so NsSkillManager builds a slot for
 * that skill. Each event method builds an NsSkillAction and passes every action info that the
 * script lists for that event to NsSkillActionManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsSkillSlot : IExPoolObject {
    private NsSkillScript           _script;
    private SkillSlot               _slotIndex;
    private bool                    _isBase;
    private NsBaseObject            _owner;

    /// <summary>
    /// Seconds of cool down left. UseSkill sets it from the script and Update counts it down.
    /// </summary>
    private float                   _coolTime;
    /// <summary>
    /// Seconds since the last UseSkill. It does not advance while the slot is idle.
    /// </summary>
    private float                   _totalTime;
    /// <summary>
    /// Cleared when the animation ends, the attack state ends or the skill set changes. While it is
    /// true, IsTimeOut stays false.
    /// </summary>
    private bool                    _isActiveAnimation;
    private int                     _reservedSkillID;

    public NsSkillSlot() {
        
    }

    #region [public property]
    public NsSkillScript script {
        get { return _script; }
    }

    public bool isBase {
        get { return _isBase; }
    }

    public SkillSlot slotIndex {
        get { return _slotIndex; }
    }

    public float coolTime {
        get { return _coolTime; }
    }

    public float coolRemainTime {
        get { return _coolTime; }
    }

    public int reservedSkillID {
        get { return _reservedSkillID; }
        set { _reservedSkillID = value; }
    }
    #endregion

    #region [public function]
    public void Initialize(object data) {
        
    }

    public void Destroy() {
        
    }

    public void Deactive() {
        
    }

    public void InitSetting(NsSkillScript skillScript, bool isBase, SkillSlot slotIndex, NsBaseObject owner) {
        _script     = skillScript;
        _isBase     = isBase;
        _slotIndex  = slotIndex;
        _owner      = owner;
        Reset();
    }

    public void Reset() {
        _coolTime   = 0f;
        _totalTime  = 0f;
        _isActiveAnimation = false;
        _reservedSkillID = _script.skillID;
    }

    public void Update(float deltaTime) {
        // The timer can dip below zero for one frame before it is clamped. For example, 0.1 left
        // with a 0.25 delta gives -0.15, and the next Update sets it to 0; IsCoolTime already
        // reads false at -0.15.
        if(0 >= _coolTime) {
            _coolTime   = 0f;
        }
        else {
            _coolTime   -= deltaTime;
        }

        if (IsNotUsed()) {
            return;
        }

        _totalTime  += deltaTime;

        // Once the cool down ends or the input window has timed out, the slot reverts to its own
        // skill and becomes idle, which stops _totalTime.
        if (!IsCoolTime() || IsTimeOut()) {
            _reservedSkillID        = _script.skillID;
        }
    }

    /// <summary>
    /// Use skill.
    /// </summary>
    public void UseSkill() {
        _coolTime   = _script.coolTime;
        _totalTime  = 0f;
        // A skill with no start animation has no active animation, so IsTimeOut can fire as soon
        // as inputTime has passed.
        if(_script.aniIndexStart == AnimationIndex.None) {
            _isActiveAnimation      = false;
        }
        else {
            _isActiveAnimation      = true;
        }
        _reservedSkillID = -1;
        // When offline, the Use actions run here at once.
        if (!NsSingletonBehaviour<NsMainScript>.instance._isOnline) {
            OnUse();
        }
    }

    /// <summary>
    /// 다음 스킬을 사용할 수 있는 시간이 왔는지 체크.
    /// </summary>
    public bool IsTimeOut() {
        // For example, with inputTime 1.2, this turns true once 1.2 s have passed since use and
        // the animation is no longer active.
        if(!_isActiveAnimation && _script.inputTime <= _totalTime) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 쿨타임인지 체크.
    /// </summary>
    public bool IsCoolTime() {
        if(0 < _coolTime) {
            return true;
        }
        return false;
    }

    public void OnEndAttackState() {
        _isActiveAnimation = false;
    }

    public void OnChangeSkillSet() {
        _isActiveAnimation = false;
    }

    /// <summary>
    /// 스킬 캔슬이 가능한지 체크.
    /// </summary>
    public bool IsInputCheckTime() {
        // Input opens after ignoreInputTime seconds and has no upper bound here; a non-positive
        // inputTime disables combo input entirely.
        if(0f >= _script.inputTime) {
            return false;
        }
        if(_totalTime < _script.ignoreInputTime) {
            return false;
        }
        return true;
    }

    public bool CheckInput() {
        if(IsNotUsed()) {
            return false;
        }
        if(IsInputCheckTime()) {
            if (!NsSingletonBehaviour<NsMainScript>.instance._isOnline) {
                OnComboInput();
            }
            return true;
        }
        return false;
    }

    public int GetNextComboSkillIndex() {
        List<NsSkillActionInfo> list;
        // The first ActiveSkill action under ComboInput names the next skill; -1 if there is none.
        if(_script.eventMap.TryGetValue(SkillEventType.ComboInput, out list)) {
            for(int i = 0; i < list.Count; i++) {
                NsSkillActionInfo actionInfo = list[i];
                if(SkillActionType.ActiveSkill != actionInfo.actionType) {
                    continue;
                }
                return ((NsActiveSkillInfo)actionInfo).skillID;
            }   
        }
        return -1;
    }

    public void SetSkillScript(NsSkillScript skillScript) {
        _script     = skillScript;
    }
    #endregion

    #region [private function]
    public static NsSkillSlot CreateSkillSlot(int skillIndex, bool isBase, SkillSlot slotIndex, NsBaseObject owner) {
        // Returns null for -1 or for a skill with no script, so callers must handle a null slot.
        if (-1 == skillIndex) {
            return null;
        }

        NsSkillScript script = NsSingletonManaged<NsScriptManager>.instance.GetSkillScript(skillIndex);
        if (null == script) {
            return null;
        }
        
        NsSkillSlot skillSlot   = ActiveSlot();
        skillSlot.InitSetting(script, isBase, slotIndex, owner);
        return skillSlot;
    }

    public static NsSkillSlot ActiveSlot() {
        NsSkillSlot skillSlot   = NsSingletonManaged<NsClientObjectManager>.instance.skillSlotPool.Active();
        return skillSlot;
    }

    public static void DeActiveSlot(NsSkillSlot slot) {
        NsSingletonManaged<NsClientObjectManager>.instance.skillSlotPool.DeActive(slot);
    }

    public void OnEndAnimation() {
        _isActiveAnimation  = false;
        
        NsSkillAction action = new NsSkillAction();
        action.Initialize();
        
        ActiveAction(SkillEventType.EndAnimation, ref action);
    }

    public void OnHit(NsBaseObject victime) {
        NsSkillAction action = new NsSkillAction();
        action.Initialize();
        action.attacker     = _owner;
        action.victime      = victime;

        ActiveAction(SkillEventType.Hit, ref action);
    }

    public void OnBeHit(NsBaseObject attacker) {
        NsSkillAction action = new NsSkillAction();
        action.Initialize();
        action.attacker     = attacker;
        action.victime      = _owner;
        
        ActiveAction(SkillEventType.BeHit, ref action);
    }

    public void OnUse() {
        NsSkillAction action = new NsSkillAction();
        action.Initialize();
        
        ActiveAction(SkillEventType.Use, ref action);
    }

    public void OnComboInput() {
        NsSkillAction action = new NsSkillAction();
        action.Initialize();

        ActiveAction(SkillEventType.ComboInput, ref action);
    }

    /// <summary>
    /// Fills in the slot and event type once, then runs each action info in list order. An empty
    /// list leaves the action untouched.
    /// </summary>
    private void ActiveAction(SkillEventType eventType, ref NsSkillAction action) {
        List<NsSkillActionInfo> list    = script.GetActionList(eventType);
        if (0 == list.Count) {
            return;
        }

        action.skillSlot                = this;
        action.eventType                = eventType;
        for (int i = 0; i < list.Count; i++) {
            action.actionInfo           = null;
            action.actionInfo           = list[i];
            NsSkillActionManager.Active(ref action);
        }
    }

    /// <summary>
    /// Idle means the reserved ID points back at the slot's own skill.
    /// </summary>
    public bool IsNotUsed() {
        if (_reservedSkillID == _script.skillID) {
            return true;
        }
        return false;
    }

    public bool IsSkillChanged() {
        // -1 means the skill was just used and no follow-up is reserved yet.
        if(-1 == _reservedSkillID) {
            return false;
        }
        if(IsNotUsed()) {
            return false;
        }
        return true;
    }
    #endregion
}
