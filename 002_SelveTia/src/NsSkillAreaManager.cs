/*
 * Shows ground indicators for the local player's next skill. ShowArea clears the current
 * indicators, takes the skill in the given slot unless it is missing or cooling down, and builds
 * either one circle or one or more arrows from pooled prefabs. Update keeps every indicator on the
 * character and turns it toward the right stick, the mouse, or the character's own rotation. Reset
 * returns them all to the pool. An arrow's length comes from the projectile group named by a shot
 * tag in the skill's animations; without one it is the forward distance those animations cover,
 * and if that is not positive it is the collider depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsSkillAreaManager : NsSingletonManaged<NsSkillAreaManager> {
    private List<NsBaseSkillArea>   _skillAreaList;
    /// <summary>
    /// Maps each NsSkillAreaType to its prefab path by the enum's int value. The same path is used
    /// to allocate an indicator and to deallocate it in Reset.
    /// </summary>
    private string[]                _paths;

    public NsSkillAreaManager()  {
        _paths      = new string[(int)NsSkillAreaType.Number];
        _paths[(int)NsSkillAreaType.Arrow]  = "Prefab/Etc/SkillAreaArrowPrefab";
        _paths[(int)NsSkillAreaType.Circle] = "Prefab/Etc/SkillAreaCirclePrefab";
        _skillAreaList = new List<NsBaseSkillArea>();
    }

    /// <summary>
    /// Allocates the prefab for the skill's area type, places it at the character and sets its
    /// length and Y rotation offset. If Initialize fails, the object goes straight back to the pool
    /// and false is returned.
    /// </summary>
    private bool CreateSkillArea(NsSkillScript skill, float length, float offsetRotY = 0) {
        NsCharacterObject character = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        string path = _paths[(int)skill.skillAreaType];
        GameObject areaObject = NsSingletonManaged<NsClientObjectManager>.instance.AllocGameObject(path);
        NsBaseSkillArea skillArea = areaObject.GetComponent<NsBaseSkillArea>();
        if (!skillArea.Initialize()) {
            NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject(path, areaObject);
            return false;
        }
        skillArea.SetPosition(character.position);
        skillArea.SetLength(length);
        skillArea.SetOffsetRotateY(offsetRotY);
        _skillAreaList.Add(skillArea);
        return true;
    }

    private void CreateSkillArea(NsSkillScript script) {
        if(script.skillAreaType == NsSkillAreaType.Arrow) {
            CreateArrowArea(script);
        }
        else if(script.skillAreaType == NsSkillAreaType.Circle) {
            CreateCircleArea(script);
        }
    }
    
    private void CreateArrowArea(NsSkillScript script) {
        // -1 means no shot tag was found in the skill's animations, so the arrow measures the
        // melee reach instead.
        int groupIndex          = FindProjectileGroupIndex(script);
        if (-1 == groupIndex) {
            float length        = GetAnimationDeltaLength(script);
            // Animations that carry the character no distance forward fall back to the collider's
            // z value.
            if (length <= 0f) {
                length          = script.GetColliderInfo0().z;
            }
            CreateSkillArea(script, length);
        }
        else {
            NsProjectileGroupScript groupScript = NsSingletonManaged<NsScriptManager>.instance.GetProjectileGroupScript(groupIndex);
            if (null == groupScript) {
                return;
            }

            // Builds one arrow per projectile in the group, each turned by that projectile's Y
            // offset, so a group of three projectiles shows three arrows. Projectiles without a
            // script are skipped.
            for (int i = 0; i < groupScript.projectileList.Count; i++) {
                NsProjectileInfo projectileInfo = groupScript.projectileList[i];
                NsProjectileScript script2 = NsSingletonManaged<NsScriptManager>.instance.GetProjectileScript(projectileInfo.id);
                if(null == script2) {
                    continue;
                }
                CreateSkillArea(script, NsProjectileObject.GetFinalRange(projectileInfo, script2), projectileInfo.offsetRot.y);
            }
        }
    }

    /// <summary>
    /// Returns the intParameter of the first shot tag found across the skill's animation tracks,
    /// used as a projectile group index. None entries and tracks that are not found are skipped.
    /// </summary>
    private int FindProjectileGroupIndex(NsSkillScript script) {
        NsCharacterObject character = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        AnimationIndex[] animIndexs = script.GetAnimationIndex();
        for (int i = 0; i < animIndexs.Length; i++) {
            if (animIndexs[i] == AnimationIndex.None) {
                continue;
            }
            NsAnimationTrack track = character.aniManager.trackAniManager.GetAnimationTrack(animIndexs[i]);
            if (null == track) {
                continue;
            }
            for (int k = 0; k < track.aniInfo.tagEventList.Count; k++) {
                NsTagEventInfo tagEvent = track.aniInfo.tagEventList[k];
                if (tagEvent.tagParameter == AnimationTag.shot) {
                    return tagEvent.intParameter;
                }
            }
        }
        return -1;
    }

    private void CreateCircleArea(NsSkillScript script) {
        // Doubles the collider's x value to get the circle's size; for example, x = 1.5 gives 3.
        float radius            = script.GetColliderInfo0().x * 2;
        CreateSkillArea(script, radius);
    }

    /// <summary>
    /// Sums endPos.z of every listed animation; for example, two clips ending 2 and 1.5 units ahead
    /// give 3.5.
    /// </summary>
    private float GetAnimationDeltaLength(NsSkillScript script) {
        float length = 0f;
        AnimationIndex[] animIndex = script.GetAnimationIndex();
        if (animIndex.Length <= 0) {
            return 0f;
        }
        NsCharacterObject character  = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        for(int i = 0; i < animIndex.Length; i++) {
            if (animIndex[i] == AnimationIndex.None) {
                continue;
            }
            NsAniInfo aniInfo = character.aniManager.trackAniManager.script.GetAniInfo(animIndex[i]);
            length = length + aniInfo.endPos.z;
        }

        return length;
    }
    
	public void Update (Vector3 rStickDir) {
        
        NsCharacterObject character  = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        if (null == character) {
            return;
        }
        for (int i = 0; i < _skillAreaList.Count; i++) {
            var skillArea = _skillAreaList[i];
            skillArea.SetPosition(character.position);
            
            // With mouse-direction aiming, a non-zero right stick wins. Otherwise the direction
            // from the indicator to the mouse's world point is used, turned into degrees measured
            // from world forward.
            if(NsSingletonBehaviour<NsIngameOptionWindow>.instance.isUseMouseDirSkill) {
                Vector3 dir = Vector3.zero;
                
                if(Vector3.zero != rStickDir) {
                    dir = rStickDir;
                }
                else {
                    Vector3 mouseWorldPos = NsMouse.GetWorldPosition();
                    dir = (mouseWorldPos - skillArea.position).normalized;
                }

                float radian = NsMath.CalcRot(Vector3.forward, dir);
                float degree = NsMath.ToDegree(radian);
                skillArea.SetRotate(degree);
            }
            else {
                // Without mouse aiming, the indicator follows the character's interpolated
                // rotation.
                skillArea.SetRotate(character.lerpingRotation);
            }
        }
	}

    public bool ShowArea(SkillSlot slot) {
        // Previous indicators are cleared first, so only one skill's area shows at a time, even
        // when this call returns false.
        Reset();
        NsSkillScript script = GetSkillScript(slot);
        if (null == script) {
            return false;
        }
        if (script.skillAreaType == NsSkillAreaType.None) {
            return false;
        }
        CreateSkillArea(script);
        return true;
    }

    private NsSkillScript GetSkillScript(SkillSlot slot) {
        NsCharacterObject character   = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        NsSkillManager skillManager   = character.skillManager;
        NsSkillSlot skillSlot         = skillManager.GetSkillSlot(slot);
        if (null == skillSlot) {
            return null;
        }
        // A skill that is cooling down shows no area.
        if (skillSlot.IsCoolTime()) {
            return null;
        }
        return skillSlot.script;
    }
    
    public void Reset() {
        for(int i = 0; i < _skillAreaList.Count; i++) {
            // Each indicator goes back to the pool under the path of its own areaType.
            string path = _paths[(int)_skillAreaList[i].areaType];
            NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject(path, _skillAreaList[i].gameObject);
        }
        _skillAreaList.Clear();
    }
}
