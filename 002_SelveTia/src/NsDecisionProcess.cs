/*
 * Collects hit records through AddCollideInfo and resolves them all in ProcessDecision, which then
 * empties the shared static list. For each character victim that is neither dead nor respawning,
 * it applies damage through the play scene, scaled by the last timing result. It also handles the
 * boss command mode that can take over a lethal boss hit, and moves the victim into the DEAD or
 * DAMAGED state. Surviving NPCs also lose their queued attacks and timings. Slow motion, camera
 * shake, sounds and hit effects follow each resolved hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsDecisionProcess  
{
    /// <summary>
    /// Static list shared by all callers. Hits wait here until the next ProcessDecision or
    /// ClearCollideInfo.
    /// </summary>
    static List<NsCollisionInfo> _collidedInfoList = new List<NsCollisionInfo>();

    /// <summary>
    /// A damageIndex of -1 means the skill's own damageIndex is used.
    /// </summary>
    public static void AddCollideInfo(NsBaseObject attacker, NsBaseObject victim, NsSkillScript skill, bool isProjectile, int damageIndex = -1)
    {
        NsCollisionInfo info = new NsCollisionInfo();

        info.attacker = attacker;
        info.victim = victim;
        info.skill = skill;
        info.damageIndex = damageIndex;
        info.isProjectile = isProjectile;
        
        _collidedInfoList.Add(info);
    }

    public static void ClearCollideInfo()
    {
        _collidedInfoList.Clear();
    }

    public static void ProcessDecision()
    {
        bool preFeverMode = true;

        // The count is read once, so entries appended while the loop runs are not visited and are
        // dropped by the final clear.
        int count = _collidedInfoList.Count;

        for (int i = 0; i < count; ++i)
        {
            NsCollisionInfo info = _collidedInfoList[i];

            // The as-cast gives null for victims that are not characters, and those are skipped.
            NsCharacterObject victim = info.victim as NsCharacterObject;

            // 이미 죽었으면 패스.
            if (victim == null || victim.IsDead() || victim.IsRespawn())
                continue;
            
            bool isNPC = victim.gameObjectType == GameObjectType.NPC;
            NsPlayScene playScene = (NsPlayScene)NsSingletonBehaviour<NsSceneManager>.instance.curScene;

            // info.skill must be non-null here and at the hit-effect step.
            int damageIndex = info.damageIndex == -1 ? info.skill.damageIndex : info.damageIndex;
            victim.OnDamage(info.attacker, damageIndex);
            bool isProgress = true;

            if (playScene.isBossCommandMode)
            {
                // While ProgressBossCommandAttack returns true, this hit deals no damage, but the
                // effect, the sound and the hit sound still play.
                isProgress = !playScene.ProgressBossCommandAttack();

                NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(32, victim);
                NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/HeroLightning");
            }

            NsTimingResultScript resultInfo = playScene.GetLastTimingResult();
            NsDamageScript damageScript = (NsDamageScript)NsSingletonManaged<NsScriptManager>.instance.GetDamageScript(damageIndex);

            if (damageScript != null)
            {
                if (isProgress)
                {
                    float _damage = -damageScript.damage;
                    // A damage of 10 with a damageAmplify of 1.5 passes -15 to OnCharacterDamaged.
                    // With no timing result, -10 is passed.
                    _damage = resultInfo == null ? _damage : _damage * resultInfo.damageAmplify;
                    playScene.OnCharacterDamaged(victim, _damage);
                    NsLog.Log("@@@@@@@@@@ Damage: {0}, target: {1}, attacker: {2} time :{3}",
                        damageScript.damage, victim.name, info.attacker.name, Time.time);
                }
                NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX(damageScript.hitSound);
            }

            playScene.SetEnableAllNpcMotion(true);

            float hp = victim.GetStatusValue(StatusType.HP);
            // On the first lethal boss hit, command mode starts and HP is held at 0.1 so the boss
            // survives. Once command mode is active or has failed, lethal hits kill.
            if (hp <= 0.0f && playScene.isCurrentBoss && isNPC && !playScene.isBossCommandMode && !playScene.isFailedToBossCommand)
            {
                playScene.SetBossCommandMode();
                victim.SetHP(0.1f);
                hp = 0.1f;
            }

            // Because preFeverMode is always true here, this holds for any NPC in fever mode. Such
            // an NPC goes to DEAD whatever its HP and skips the slow-motion and shake block.
            bool isFeverEndDead = isNPC && preFeverMode == victim.isFeverMode;

            bool isBossDead = false;
            bool isAttackState = false;

            if (hp <= 0.0f || isFeverEndDead)
            {
                if (playScene.isCurrentBoss && isNPC)
                {
                    isBossDead = true;
                }
                
                NsDeadStateInfo stateInfo;
                if (resultInfo != null)
                {
                    // With preFeverMode true, the second term equals isFeverEndDead.
                    stateInfo.isCrazyHit = (isNPC && resultInfo.isCritical) || (preFeverMode == isFeverEndDead);
                }
                else
                {
                    stateInfo.isCrazyHit = false;
                }

                stateInfo.isDeadBySystem = false;

                victim.stateManager.ChangeState(GameObjectState.DEAD, stateInfo);

            }
            else
            {
                // The player's own character in the ATTACK state keeps its state instead of
                // switching to DAMAGED, and also skips the feedback block below.
                if (victim.isMycharacter && victim.stateManager.GetCurrStateType() == GameObjectState.ATTACK)
                    isAttackState = true;
                
                if (!isAttackState)
                {
                    NsDamagedStateInfo damagedInfo;
                    damagedInfo.attacker = info.attacker;
                    damagedInfo.damageIndex = damageIndex;

                    victim.stateManager.ChangeState(GameObjectState.DAMAGED, damagedInfo);
                }

                if (isNPC)
                {
                    NsNPCObject npc = (NsNPCObject)victim;

                    while (true)
                    {
                        // Drains the NPC's attack queue. uint.MaxValue marks the queue as empty;
                        // each popped id has its timing removed before Reset.
                        uint id = npc.attackManager.PopAttack();

                        if (id == uint.MaxValue)
                        {
                            npc.attackManager.Reset();
                            break;
                        }

                        playScene.RemoveTiming(id);
                    }

                    playScene.CheckPlayerOpportunityAttack(npc);
                }
            }

            if (!isAttackState && !isFeverEndDead)
            {
                if (isBossDead)
                {
                    // Boss death plays at a time scale of 0.2 with argument 3.
                    NsSingletonBehaviour<NsTimeScaleManager>.instance.Play(0.2f, 3);
                    NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/BossDead");
                }
                else if(!victim.isMycharacter)
                {
                    // Projectile hits shake the camera but add no hit-stop time scale.
                    if (!info.isProjectile)
                        NsSingletonBehaviour<NsTimeScaleManager>.instance.Play(NsDefine.GlobalStiffTimeScale, NsDefine.GlobalStiffTime);
                    NsSingletonBehaviour<NsCameraManager>.instance.UpdateShake(0);
                }
            }
            // A value of -1 means no hit effect. The effect also runs for fever deaths and
            // attack-state hits.
            if (info.skill.hitEffectIndex != -1)
                NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(info.skill.hitEffectIndex, victim);
        }

        ClearCollideInfo();
    }
}
