using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// The game's added types at work: the scene flow, an FFAiManager NPC, the behaviour-tree parser.
public class GameTypeTests
{
    /// <summary>
    /// Two AI entries. Index 7 has an aggro rule and a tree whose selector holds a sequence (with
    /// an XML comment between its nodes), a timer, a changer and a DANCE node that no script type
    /// matches. Index 8 has no tree at all.
    /// </summary>
    const string AiXml =
        "<ROOT><AI_LIST>" +
        "<AI INDEX=\"7\" NAME=\"Guard\">" +
        "<AGGRO UPDATE_TIME=\"0.5\"><AGGRO_CONDITIONAL_LIST><AGGRO_CONDITIONAL TYPE=\"Nearest_Distance\" TARGET_TEAM_TYPE=\"Enemy\" RANGE=\"12\"/></AGGRO_CONDITIONAL_LIST></AGGRO>" +
        "<BEHAVIOR_TREE UPDATE_TIME=\"0.2\"><BT_ROOT><SELECTOR>" +
        "<SEQUENCE><CONDITIONAL_DISTANCE_OF_TARGET/><!-- in reach --><ACTION_ATTACK_TO_TARGET/></SEQUENCE>" +
        "<TIMER><ACTION_FIND_NEAR_TARGET/></TIMER>" +
        "<CHANGER><ACTION_MOVE_TO_TARGET/></CHANGER>" +
        "<DANCE/>" +
        "</SELECTOR></BT_ROOT></BEHAVIOR_TREE></AI>" +
        "<AI INDEX=\"8\" NAME=\"NoTree\"/>" +
        "</AI_LIST></ROOT>";

    [Fact]
    public void BehaviourTreeScriptIsParsedFromTheEncryptedAiTable()
    {
        // The engine is reset first. The table is then encrypted with the licence key that SetKey
        // has just set and written to ScriptEncrypted/AI/AIScript.bytes. That temp folder becomes
        // the only resource folder, so the parser's read can find only this file.
        EngineHost.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "unit-ai-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "ScriptEncrypted", "AI"));
        NsSecurity.SetKey(GameRun.Licence);
        File.WriteAllBytes(Path.Combine(folder, "ScriptEncrypted", "AI", "AIScript.bytes"), NsSecurity.EncryptDES(Encoding.UTF8.GetBytes(AiXml)));
        EngineHost.ResourceFolders.Clear();
        EngineHost.ResourceFolders.Add(folder);

        Dictionary<int, NsAIScript> scripts = new Dictionary<int, NsAIScript>();
        // The parser fills the dictionary passed by ref, keyed by each entry's INDEX.
        NsAIScriptParser.Load(ref scripts);

        Assert.Equal(new[] { 7 }, scripts.Keys);               // the entry without a tree is dropped
        NsAIScript guard = scripts[7];
        Assert.Equal("Guard", guard.name);
        Assert.Equal(0.5f, guard.aggro.updateTime);
        Assert.Equal(12f, guard.aggro.aggroConditionalList[0].range);
        Assert.Equal(0.2f, guard.behaviorTree.updateTime);
        Assert.IsType<NsRootBehaviorScript>(guard.behaviorTree.root);
        // The root must hold exactly one child, the selector; Assert.Single fails on any other
        // count.
        NsBaseBehaviorScript selector = Assert.Single(guard.behaviorTree.root.children);
        Assert.IsType<NsSelectorBehaviorScript>(selector);
        Assert.Equal(3, selector.children.Count);              // the unknown DANCE node is left out

        NsBaseBehaviorScript sequence = selector.children[0];
        Assert.Equal(2, sequence.children.Count);              // the comment is skipped
        Assert.IsType<NsConditionalDistanceOfTargetBehaviorScript>(sequence.children[0]);
        Assert.IsType<NsActionAttackToTargetBehaviorScript>(sequence.children[1]);

        NsTimerBehaviorScript timer = Assert.IsType<NsTimerBehaviorScript>(selector.children[1]);
        Assert.IsType<NsActionFindNearTargetBehaviorScript>(Assert.Single(timer.children));

        NsChangerBehaviorScript changer = Assert.IsType<NsChangerBehaviorScript>(selector.children[2]);
        Assert.IsType<NsActionMoveToTargetBehaviorScript>(Assert.Single(changer.children));
    }

    /// <summary>
    /// Starts a licensed game and steps it for up to 20 simulated seconds (1200 frames in
    /// GameRun.WaitUntil) until the intro scene is current.
    /// </summary>
    static void StartedToIntro()
    {
        GameRun.Start();
        GameRun.WaitUntil(() => NsSceneManager.instance.currSceneIndex == SceneType.IntroScene, 20f);
    }

    [Fact]
    public void LoadingFlowChangesIntoEachAddedScene()
    {
        StartedToIntro();
        NsSceneManager scenes = NsSceneManager.instance;
        foreach (SceneType type in new[] { SceneType.WaitRoomScene, SceneType.ResultScene, SceneType.RankScene })
        {
            // Each reserved load must pass through the loading scene within 2 s before reaching
            // its target.
            NsLoadingManager.instance.ReserveSceneLoad(type);
            GameRun.WaitUntil(() => scenes.currSceneIndex == SceneType.LoadingScene, 2f);
            // The time scale is set to 0.5 during loading, so the check below can show that
            // entering the target scene put it back to 1.
            Time.timeScale = 0.5f;
            GameRun.WaitUntil(() => scenes.currSceneIndex == type, 5f);

            Assert.Equal(SceneType.LoadingScene, scenes.prevSceneIndex);
            Assert.Equal(1f, Time.timeScale);                     // the scene's OnEnter ran
            // Exactly one NsBaseGameScene component on the manager is enabled, and it is the
            // current scene.
            Assert.Same(scenes.curScene, Assert.Single(scenes.GetComponents<NsBaseGameScene>(), scene => scene.enabled));
        }
        Assert.IsType<NsRankScene>(scenes.curScene);
        Assert.NotNull(Object.FindObjectOfType<NsRankSceneUI>());   // the rank scene's layout came with it
    }

    [Fact]
    public void NpcAiStepsFromIdleThroughItsChargeToAnAttack()
    {
        StartedToIntro();
        NsClientObjectManager objects = NsClientObjectManager.instance;
        // The NPC's AI prefab is pooled by hand before the NPC that uses it is created.
        string ai = "Prefab/AiLogic/" + NsScriptManager.instance.GetCharacterScript(5).aiPrefabName;   // preloaded as the stage loading does
        objects.CreateGameObjectPool(ai, NsResourceManager.instance.Load<GameObject>(ai, NsBundleInfo.PrefabAI), 1, NsBundleInfo.PrefabAI._name);
        NsCharacterLoadInfo me = new NsCharacterLoadInfo { characterIndex = 10, teamIndex = TeamType.Red, nickName = "Me" };
        NsCharacterObject player = objects.CreateCharacter(NsScriptManager.instance.GetCharacterScript(10), me);
        // The NPC stands 8 units to the player's +x side, so the final check (a gap under 8) shows
        // that it moved toward the player.
        NsNPCObject npc = objects.CreateNPC(NsScriptManager.instance.GetCharacterScript(5), TeamType.Blue, player.position + new Vector3(8f, 0f, 0f), NsDefine.RightBaseYRotation);
        npc.SetTargetPlayer(player);
        // The state is a private field, read by reflection after every frame.
        FieldInfo current = typeof(FFAiManager).GetField("m_currentState", BindingFlags.NonPublic | BindingFlags.Instance);

        List<AIType> states = new List<AIType> { (AIType)current.GetValue(npc.aimanager) };
        // Runs up to 600 frames (10 s at the 60 frames a second GameRun uses), stopping once six
        // states are recorded. A state is added only when it differs from the last one, so a run
        // of equal states counts once.
        for (int frame = 0; frame < 600 && states.Count < 6; ++frame)
        {
            EngineHost.Step();
            AIType state = (AIType)current.GetValue(npc.aimanager);
            if (state != states[states.Count - 1])
                states.Add(state);
        }

        Assert.Equal(new[] { AIType.Idle, AIType.FindPlayer, AIType.NoticePlayer, AIType.ChargeToPlayer, AIType.Attack, AIType.Idle }, states);
        Assert.True(npc.position.x - player.position.x < 8f);      // it ran at the player
    }
}
