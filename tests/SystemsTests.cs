/*
 * Drives the game onto the test map by calling the loading manager directly from the intro, then
 * advances frames to check buffs, triggers, projectiles, world objects and the camera against the
 * map's tables. Stage must run first in each test: it restarts the game and records in _start the
 * time the play scene appeared, which Until measures from. Npc and Shoot make characters and
 * projectiles through the same managers the game uses and hand them back for the tests to watch.
 */
using System;
using PlayFab;
using UnityEngine;
using Xunit;

// The systems under play: buffs, map triggers, projectiles, world objects and the camera, on the test
// map (mapList ID 100 "TriggerMap": an event box at x 2..4 with a speed-up buff, a 3 s time trigger on the
// player's gen point with the invincible buff, a barrel), entered as the stage select's play button enters a stage.
public class SystemsTests
{
    /// <summary>
    /// Inside this class Player is the hero's character object, not the command runner; commands go
    /// through GameRun.Do instead.
    /// </summary>
    static NsCharacterObject Player => NsMyInfo.instance.characterObject;
    static NsClientObjectManager Objects => NsClientObjectManager.instance;
    /// <summary>
    /// Time.time when the play scene became current; it is static, so each Stage call overwrites
    /// it.
    /// </summary>
    static float _start;

    static void Stage()
    {
        GameRun.Start();
        GameRun.WaitUntil(() => GooglePlayManager.Instance.loadedAuthToken.Length > 0, 30);
        // The account must exist once the sign-in token does and before the login reads it;
        // gameStatus uses PlayRun.Play's layout with the tutorial done and no stage cleared.
        PlayFabAccount account = PlayFabStandIn.CreateAccount(GooglePlayManager.Instance.loadedAuthToken);
        account.Data["gameStatus"] = NsStringUtil.FromArray(new[] { (int)TutorialStep.End, 0, 1, 0, 0 });
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene && NsGUIManager.instance.introSceneUI != null, 60);
        NsMyInfo.instance.currentStage = 100;
        NsLoadingManager.instance.LoadPlayStage(100);
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsPlayScene, 20);
        _start = Time.time;
    }

    /// <summary>
    /// Seconds count from the stage's start, not from the call, so Until(2.9f) followed by
    /// Until(3.1f) brackets the 3 s time trigger; WaitUntil fails after 30 s, which is 1800 frames.
    /// </summary>
    static void Until(float secondsInStage) => GameRun.WaitUntil(() => Time.time - _start >= secondsInStage, 30);

    // An NPC as the spawn manager makes one, its AI off, facing left (towards the player) or right.
    static NsNPCObject Npc(float x, bool facingLeft)
    {
        // Character script 6 on team Blue, created at height and depth 0.
        NsNPCObject npc = Objects.CreateNPC(NsScriptManager.instance.GetCharacterScript(6), TeamType.Blue,
            new Vector3(x, 0, 0), facingLeft ? NsDefine.RightBaseYRotation : NsDefine.LeftBaseYRotation);
        npc.SetEnableAi(false);
        return npc;
    }

    static NsProjectileObject Shoot(NsNPCObject npc, int group)
    {
        npc.projectileManager.CreateProjectile(777u, group, NsScriptManager.instance.GetSkillScript(6001), true);
        // Takes the last entry of the list, which assumes CreateProjectile appends the new
        // projectile; the group picks the kind the tests check (1 to range, 2 point, 3 boomerang,
        // 4 arc, 5 the guard's rock, 6 seeker).
        return npc.projectileManager.projectileList[npc.projectileManager.projectileList.Count - 1];
    }

    [Fact]
    public void MapTriggersFireOnEnteringTheEventBoxAndAfterTheirTime()
    {
        Stage();
        float walk = Player.GetStatusValue(StatusType.SPEED);
        // Past x 1 the player is still short of the event box at x 2, so the speed is unchanged.
        GameRun.WaitUntil(() => Player.position.x > 1f, 5);
        Assert.Equal(walk, Player.GetStatusValue(StatusType.SPEED));
        GameRun.WaitUntil(() => Player.buffManager.IsActiveBuff(BuffType.ChangeStatus), 2);
        Assert.Equal(walk + 2, Player.GetStatusValue(StatusType.SPEED));
        Assert.InRange(Player.position.x, 1f, 4.5f);

        // At 2.9 s the player is beyond the box at x 4 yet still sped up, so the buff outlasts the
        // box; invincibility waits for the 3 s trigger.
        Until(2.9f);
        Assert.True(Player.position.x > 5f && Player.buffManager.IsActiveBuff(BuffType.ChangeStatus));
        Assert.False(Player.IsInvincible());
        Until(3.1f);
        Assert.True(Player.IsInvincible());
        // Another 2.1 s on, both buffs have run out and the walking speed is back.
        GameRun.Do("wait 2.1");
        Assert.False(Player.IsInvincible());
        Assert.False(Player.buffManager.IsActiveBuff(BuffType.ChangeStatus));
        Assert.Equal(walk, Player.GetStatusValue(StatusType.SPEED));
    }

    [Fact]
    public void BuffsChangeTheCharacterUntilTheyExpire()
    {
        Stage();
        Until(5.5f);
        Player.ApplyBuff(4);
        Player.ApplyBuff(5);
        Assert.Equal("Ogre", Player.modelManager.model.name);
        Assert.Equal(6, Player.skillManager.currSkillSetIndex);
        Assert.Equal(NsStealthType.Translucence, Player.CheckStealthType());
        Player.ApplyBuff(7);
        // The damage and life-point buffs are gone within 0.1 s, while the attack-speed buff lasts
        // until the 3 s wait below.
        Player.ApplyBuff(8);
        Player.ApplyBuff(9);
        Assert.True(Player.buffManager.IsActiveBuff(BuffType.Damage) && Player.buffManager.IsActiveBuff(BuffType.LifePoint));
        GameRun.Do("wait 0.1");
        Assert.False(Player.buffManager.IsActiveBuff(BuffType.Damage) || Player.buffManager.IsActiveBuff(BuffType.LifePoint));
        Assert.True(Player.buffManager.IsActiveBuff(BuffType.AttackSpeed));
        GameRun.Do("wait 3");
        Assert.Equal("Klaizard", Player.modelManager.model.name);
        Assert.Equal(10, Player.skillManager.currSkillSetIndex);
        Assert.Equal(NsStealthType.Opaque, Player.CheckStealthType());
        Assert.False(Player.buffManager.IsActiveBuff(BuffType.AttackSpeed));

        Player.ApplyBuff(3);
        Assert.Equal(GameObjectState.STUN, Player.stateManager.GetCurrStateType());
        float x = Player.position.x;
        // A stun holds the player where it stood for the whole 1.1 s.
        GameRun.Do("wait 1.1");
        Assert.Equal(x, Player.position.x);
        Assert.False(Player.buffManager.IsActiveBuff(BuffType.Stun));
    }

    [Fact]
    public void DisabledCollisionLetsThePlayerWalkThroughAnotherCharacter()
    {
        Stage();
        Until(5.5f);
        NsNPCObject npc = Npc(Player.position.x + 2.5f, true);
        // Without buff 6 the NPC placed 2.5 ahead blocks the walk; with it, 1.5 s is enough to
        // pass it.
        GameRun.Do("wait 1.5");
        Assert.True(Player.position.x < npc.position.x);
        Player.ApplyBuff(6);
        GameRun.Do("wait 1.5");
        Assert.True(Player.position.x > npc.position.x);
    }

    [Fact]
    public void ProjectilesFlyByTheirControlType()
    {
        Stage();
        NsNPCObject npc = Npc(20, false);
        NsProjectileObject toRange = Shoot(npc, 1), point = Shoot(npc, 2), boomerang = Shoot(npc, 3), arc = Shoot(npc, 4);
        // The NPC stands at x 20 facing right; the point projectile appears 4 ahead at once, while
        // the others start moving from their spawn.
        Assert.Equal(24f, point.position.x, 2);
        GameRun.Do("wait 0.3");
        Assert.InRange(toRange.position.x, 23.3f, 23.8f);
        Assert.InRange(arc.position.y, 1.5f, 2.01f);
        GameRun.WaitUntil(() => boomerang.isBackward, 1);
        Assert.InRange(boomerang.position.x, 24.9f, 25.3f);
        GameRun.WaitUntil(() => arc.curveCalucaltor.isArrivalMaxTime, 1);
        Assert.InRange(arc.position.x, 25.8f, 26.2f);
        Assert.InRange(arc.position.y, -0.3f, 0.3f);
        GameRun.Do("wait 0.5");
        // After 0.5 s more, point and boomerang are gone while the to-range one is still flying,
        // and it must be gone within another half second.
        Assert.DoesNotContain(point, npc.projectileManager.projectileList);
        Assert.DoesNotContain(boomerang, npc.projectileManager.projectileList);
        Assert.Contains(toRange, npc.projectileManager.projectileList);
        GameRun.WaitUntil(() => !npc.projectileManager.projectileList.Contains(toRange), 0.5f);

        NsProjectileObject seeker = Shoot(npc, 6);
        seeker.SetTarget(Player);
        float gap = Vector3.Distance(seeker.position, Player.position);
        GameRun.Do("wait 0.3");
        // Over 0.3 s the seeker must close more than 2 of its starting distance to the player.
        Assert.True(Vector3.Distance(seeker.position, Player.position) < gap - 2f);
    }

    // A group entry for all enemy NPCs reaches the NPCs of the other team and no player character.
    [Fact]
    public void AGroupBuffForAllEnemyNpcsReachesOnlyThoseNpcs()
    {
        Stage();
        Until(5.5f);
        NsNPCObject npc = Npc(Player.position.x + 6, true);
        // Targets follow the third argument's side: seen from the NPC, the player is no NPC and is
        // not stunned; seen from the player, the NPC is.
        NsBuffTrigger.ApplyBuff(10, Player, npc);
        Assert.False(Player.buffManager.IsActiveBuff(BuffType.Stun));
        NsBuffTrigger.ApplyBuff(10, npc, Player);
        Assert.True(npc.buffManager.IsActiveBuff(BuffType.Stun));
    }

    // A combo from the common special slot becomes that slot until its input time is over, then the
    // special skill is back.
    [Fact]
    public void ASpecialComboTakesTheSlotUntilItTimesOut()
    {
        Stage();
        NsSkillManager skills = Player.skillManager;
        NsSkillSlot special = skills.UseSkill(SkillSlot.Special0);
        // Right after the special, the slot takes input again; a second use returns combo 1006,
        // which stands in the slot until 0.5 s later.
        Assert.True(skills.CheckInput(SkillSlot.Special0));
        NsSkillSlot combo = skills.UseSkill(SkillSlot.Special0);
        Assert.Equal(1006, combo.script.skillID);
        Assert.Same(combo, skills.GetSkillSlot(SkillSlot.Special0));
        GameRun.Do("wait 0.5");
        Assert.Same(special, skills.GetSkillSlot(SkillSlot.Special0));
    }

    [Fact]
    public void ApproximatelyEqualFloatsDifferOnlyByRounding()
    {
        float sum = 0f;
        // Ten additions of 0.1f miss 1f only by rounding and count as equal; a gap of 0.01 does
        // not.
        for (int i = 0; i < 10; ++i) sum += 0.1f;
        Assert.True(NsMath.Approximately(sum, 1f) && NsMath.Approximately(new Vector3(sum, 0, 0), Vector3.right));
        Assert.False(NsMath.Approximately(1f, 1.01f));
    }

    [Fact]
    public void AGuardBouncesAProjectileBackAtItsShooter()
    {
        Stage();
        NsNPCObject npc = Npc(Player.position.x + 6, true);
        float hp = npc.GetStatusValue(StatusType.HP);
        Player.stateManager.ChangeState(GameObjectState.DEFENSE);
        // The player is already in DEFENSE when the rock is shot; the bounce moves the rock into
        // the player's list, sends it back in +x and it hits its shooter.
        NsProjectileObject rock = Shoot(npc, 5);
        GameRun.WaitUntil(() => Player.stateManager.GetCurrStateType() == GameObjectState.DEFENSEBOUNCE, 2);
        Assert.Contains(rock, Player.projectileManager.projectileList);
        float x = rock.position.x;
        GameRun.WaitUntil(() => npc.GetStatusValue(StatusType.HP) < hp, 3);
        Assert.True(rock.position.x > x);
    }

    [Fact]
    public void AWorldObjectGoesThroughItsStates()
    {
        Stage();
        NsWorldObject barrel = Objects.CreateWorldObject(NsRoomManager.instance.currMapScript.worldObjectGenPointList[0]);
        GameRun.Do("wait 0.1");
        Renderer render = barrel.modelManager.model.GetComponent<Renderer>();
        Collider collider = barrel.GetComponent<Collider>();
        // One 0.1 s wait lets the barrel settle at its gen point's x 6; DEAD hides its renderer
        // and collider, and RESPAWN shows them again.
        Assert.Equal((GameObjectState.IDLE, 6f, true, true), (barrel.stateManager.GetCurrStateType(), barrel.position.x, render.enabled, collider.enabled));
        barrel.stateManager.ChangeState(GameObjectState.DEAD, null);
        Assert.False(render.enabled || collider.enabled);
        barrel.stateManager.ChangeState(GameObjectState.RESPAWN, null);
        Assert.True(render.enabled && collider.enabled);
        float y = barrel.position.y;
        // DROP lifts the barrel first; after 3 s it is back at the height it had before.
        barrel.stateManager.ChangeState(GameObjectState.DROP, null);
        GameRun.Do("wait 0.2");
        Assert.True(barrel.position.y > y);
        GameRun.Do("wait 3");
        Assert.Equal(y, barrel.position.y);
    }

    // The camera takes the row of the stage's own map (TriggerMap's distance 6), not map 0's (FieldMap's 10).
    [Fact]
    public void TheCameraTakesTheRowOfTheStagesMap()
    {
        Stage();
        Assert.Equal(6f, NsCameraManager.instance.currCamera.distance);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndShakesFromTheShakeTable()
    {
        Stage();
        NsCamera camera = NsCameraManager.instance.currCamera;
        // The camera's offset from the player, which following must keep within two decimals after
        // 1 s of walking.
        Vector3 offset = camera.position - Player.position;
        GameRun.Do("wait 1");
        Assert.True(Player.position.x > 2f);
        Assert.Equal(offset.x, camera.position.x - Player.position.x, 2);
        // Shake row 1; 30 single frames is half a second at WaitUntil's 60 frames per second, and
        // the largest x drift from the offset has to pass 0.05 before settling back.
        NsCameraManager.instance.UpdateShake(1);
        float most = 0;
        for (int i = 0; i < 30; ++i)
        {
            EngineHost.Step();
            most = Mathf.Max(most, Mathf.Abs(camera.position.x - Player.position.x - offset.x));
        }
        Assert.True(most > 0.05f);
        GameRun.Do("wait 0.2");
        Assert.Equal(offset.x, camera.position.x - Player.position.x, 2);
    }
}
