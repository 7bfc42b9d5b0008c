/*
 * Runs one skill use for a character. Enter asks the skill manager to use the slot named in the
 * NsAttackStateInfo, applies that skill's movement and rotation flags and starts its animation.
 * OnTagEvent then reacts to the tags that animation fires: it sets or resets attack colliders,
 * spawns projectiles, teleports, and shows or hides model nodes. The player's own character may
 * start a camera shake. Any other character notifies the scene and counts the attack tags in the
 * current track, so the NPC attack manager knows how many attacks this play holds; PopAttack is
 * then called on each attack or shot tag to get an order ID. Exit undoes what the tags left
 * behind: it re-shows a hidden node, releases the rotation lock, ends the slot's attack state, and
 * resets the colliders and the weapon trail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public sealed class NsCharacterAttackState : NsObjectBaseState<NsCharacterObject> {
    /// <summary>
    /// Slot returned by UseSkill in Enter. Its script supplies the collider, projectile, camera and
    /// teleport data for every tag, and its slotIndex is reported back on aniEnd and Exit.
    /// </summary>
    private NsSkillSlot                 _currSlot;
    /// <summary>
    /// Name of a node hidden by a visible_node tag and not shown again since. Exit re-shows it, so
    /// a hide without a matching show does not outlast the attack.
    /// </summary>
    private string                      _visibleNodeName;
    private bool                        _isAttak;
    public NsCharacterAttackState(NsCharacterObject owner, GameObjectState type)
	: base(owner, type) {
        _currSlot                       = null;
        _visibleNodeName                = String.Empty;
    }

    public override bool Enter(object data) {
		// Without state info there is no slot to use, so the state refuses to enter.
		if(null == data) {
			return false;
		}

        _isAttak                = false;
        NsAttackStateInfo info  = (NsAttackStateInfo)data;
        // The slot returned may be a new combo follow-up slot or a restored base slot, depending
        // on the slot's reserved skill and input timing in NsSkillManager.UseSkill.
        _currSlot               = _owner.skillManager.UseSkill(info.slotIndex);
        _visibleNodeName        = string.Empty;
        // Fever mode lets the owner move during any skill; otherwise the skill script decides.
        _owner.isMovable        = _owner.isFeverMode ? true : _currSlot.script.isMoveable;
        _owner.isFixRotate      = _currSlot.script.isFixRotate;

        _owner.aniManager.SetAnimation(_currSlot.script.GetAnimationIndex());
        if (_owner.isMycharacter) {
            if (_currSlot.script.skillCameraIndex != -1) {
                NsSingletonBehaviour<NsCameraManager>.instance.UpdateShake(_currSlot.script.skillCameraIndex);
            }
        }
        else {
            NsPlayScene scene   = (NsPlayScene)NsSingletonBehaviour<NsSceneManager>.instance.curScene;
            scene.OnNpcEnterAttackState();

            // Counts the attack tags in the track that SetAnimation just made current. For
            // example, a track with three tags, two of which pass IsAttackTag, gives 2.
            int numAttackTag            = 0;
            List<NsTagEventInfo> aniList= _owner.aniManager.trackAniManager.currTrack.aniInfo.tagEventList;
            for (int i = 0; i < aniList.Count; i++) {
                if (NsAnimationDefine.IsAttackTag(aniList[i].tagParameter)) {
                    numAttackTag++;
                }
            }
            NsNPCObject npc = (NsNPCObject)_owner;
            npc.attackManager.SetNumThisTimeAttack(numAttackTag);
        }
        return true;
    }

    public override void Exit() {
        if (!_isAttak) {
            _isAttak            = true;
        }

        // When rotation was locked during the attack and the owner has a target position, the
        // owner turns to the yaw of moveDir now that the lock is released.
        if(_owner.isFixRotate && _owner.isTargetPos) {
            Quaternion lookRotation = Quaternion.LookRotation(_owner.moveDir); 
            _owner.SetRotation(lookRotation.eulerAngles.y, true);
        }
        _owner.isFixRotate      = false;

        // An empty name means no node is still hidden.
        if (0 < _visibleNodeName.Length) {
            _owner.SetVisibleNode(_visibleNodeName, true);
        }

        // Clears the slot's active-animation flag, which lets the slot's IsTimeOut fire and its
        // combo window run out.
        if (null != _currSlot) {
            _owner.skillManager.OnEndAttackState(_currSlot.slotIndex);
        }
        _owner.colliderManager.Reset();
        _owner.SetEnableWeaponTrail(false);
    }

    public override void Update() {
        
    }

    public override void OnTagEvent(NsTagEventInfo tagEvent) {
        NsAttackColliderManager attackManager   = _owner.colliderManager;
        switch (tagEvent.tagParameter) {
        case AnimationTag.attack:
        case AnimationTag.attack_start:
        case AnimationTag.attack_defendonly:
            _isAttak        = true;
            // A collider still enabled from an earlier attack tag is reset before the new one is
            // set, so each attack tag starts a fresh hit window.
            if(attackManager.isEnabled) {
                attackManager.Reset();
            }

            // Owners that are not NPCs pass uint.MaxValue as the order ID. NPCs pop the next ID
            // from the count set in Enter.
            uint orderID    = uint.MaxValue;
            if(_owner.gameObjectType == GameObjectType.NPC) {
                NsNPCObject npc = (NsNPCObject)_owner;
                orderID = npc.attackManager.PopAttack();
            }
            // The collider is built from the x of the first collider info plus the whole second
            // collider info.
            attackManager.SetCollider(orderID, _currSlot.script.GetColliderInfo0().x, _currSlot.script.GetColliderInfo1(), true);
            if (_currSlot.script.collisionCameraIndex != -1) {
                NsSingletonBehaviour<NsCameraManager>.instance.UpdateShake(_currSlot.script.collisionCameraIndex);
            }
            break;

        case AnimationTag.attack_end:
            attackManager.Reset();
            break;

        // Uses the same order ID rule as attack tags, then creates the projectile named by
        // intParameter with the last argument true. dummy_shot below passes false and never pops
        // an order ID.
        case AnimationTag.shot:
            uint orderID2   = uint.MaxValue;
            if(_owner.gameObjectType == GameObjectType.NPC) {
                NsNPCObject npc = (NsNPCObject)_owner;
                orderID2 = npc.attackManager.PopAttack();
            }
            _owner.projectileManager.CreateProjectile(orderID2, tagEvent.intParameter, _currSlot.script, true);
            NsLog.Log("-=-==-attack_start shot {0}, orderid:{1}", Time.time, orderID2);
            break;

        case AnimationTag.dummy_shot:
            _owner.projectileManager.CreateProjectile(uint.MaxValue, tagEvent.intParameter, _currSlot.script, false);
            break;

        // Resets colliders and reports the end of the skill animation to the owner with this
        // slot's index.
        case AnimationTag.aniEnd:
            attackManager.Reset();
            _owner.OnEndAnimation(_currSlot.slotIndex);
            break;

        case AnimationTag.teleport:
            // Teleport tags act only offline. The offset (teleportX, 0, teleportZ) is in the
            // owner's local space and is turned by its rotation; for example, an offset of (0, 0,
            // 3) on an owner facing world +X moves it 3 units along +X.
            if (!NsSingletonBehaviour<NsMainScript>.instance._isOnline) {
                if (_currSlot.script.teleportX != 0.0f || _currSlot.script.teleportZ != 0.0f) {
                    Vector3 vec         = Vector3.zero;
                    vec.x               = _currSlot.script.teleportX;
                    vec.z               = _currSlot.script.teleportZ;
                    Vector3 position    = _owner.position;
                    position            += (_owner.rotation * vec);
                    
                    _owner.SetTeleportPosition(position);
                }
                // Adds teleportAngle degrees to the current yaw.
                if (_currSlot.script.teleportAngle != 0.0f) {
                    float angle = _owner.rotation.eulerAngles.y + _currSlot.script.teleportAngle;
                    _owner.SetRotation(angle, false);
                }
            }
            break;

        case AnimationTag.visible_node:
            // An empty node name or a missing NsBaseObject ends handling with a return;
            // _visibleNodeName is left unchanged.
            if (0 == tagEvent.strParameter.Length) {
                return;
            }

            NsBaseObject baseObject = owner.GetComponent<NsBaseObject>();
            if (null == baseObject) {
                return;
            }

			// A positive intParameter shows the node; zero or a negative value hides it.
			bool isShow             = 0 < tagEvent.intParameter ? true : false;

            baseObject.SetVisibleNode(tagEvent.strParameter, isShow);
            
            // Only the last hidden node is remembered, and showing any node clears that memory.
            if (true == isShow) {
                _visibleNodeName = string.Empty;
            }
            else {
                _visibleNodeName = tagEvent.strParameter;
            }
            
            break;
        }
    }
}
