/*
 * Runs game tables through their parsers and checks what lands in the script objects. UseTables
 * writes each given path and XML pair as an encrypted .bytes file under a fresh temp folder's
 * ScriptEncrypted directory. It puts that folder first in the resource search order, ahead of the
 * player's game folders and the test tables, so a test's own table is found in place of the stock
 * one with the same path. The Fact tests pass nothing and read the stock tables. Loaders lets the
 * Theory load a table by the same path name it was written under.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// Each table through its parser: the test tables from GameRun.Tables(), and small tables of the test's own
// (encrypted with the licence key into a folder searched before the test tables) for the parsers' checks.
public class ParserTests
{
    /// <summary>
    /// Arguments come in pairs of table path, then XML. An odd count makes the last pathThenXml[i +
    /// 1] read out of range.
    /// </summary>
    static void UseTables(params string[] pathThenXml)
    {
        EngineHost.Reset();
        string tables = GameRun.Tables();
        // The GUID in "N" form gives a new folder on every call. Two calls in one test, as in the
        // buff test, therefore never see each other's files.
        string own = Path.Combine(Path.GetTempPath(), "parser-" + Guid.NewGuid().ToString("N"));
        for (int i = 0; i < pathThenXml.Length; i += 2)
        {
            // A path with a slash, such as "Animation/T_AniInfo", gives nested folders. The next
            // line creates the file's parent directory for that case.
            string file = Path.Combine(own, "ScriptEncrypted", pathThenXml[i] + ".bytes");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The XML is UTF-8 encoded and then passed through NsSecurity.EncryptDES, so the
            // parsers read these files the same way as the stock encrypted tables.
            File.WriteAllBytes(file, NsSecurity.EncryptDES(Encoding.UTF8.GetBytes(pathThenXml[i + 1])));
        }
        // Clearing first drops folders added by an earlier call. The final order is: own folder,
        // game resource folders, test tables.
        EngineHost.ResourceFolders.Clear();
        EngineHost.ResourceFolders.Add(own);
        EngineHost.ResourceFolders.AddRange(Player.GameResourceFolders());
        EngineHost.ResourceFolders.Add(tables);
    }

    [Fact]
    public void ObjectTablesLandInTheirScripts()
    {
        UseTables();
        var characters = new List<NsCharacterScript>(); NsCharacterScriptParser.LoadScriptList(ref characters);
        // Each tuple packs several fields into one Assert.Equal, so a failure shows every compared
        // value at once.
        Assert.Equal(("Klaizard", CharacterType.Player, 2f, -1), (characters[0].name, characters[0].characterType, characters[0].col_height, characters[0].itemDropTableIndex));
        var objects = new List<NsWorldObjectScript>(); NsWorldObjectScriptParser.LoadScriptList(ref objects);
        Assert.Equal((ColliderShape.Box, true, 1, 9), (objects[0].colliderShape, objects[0].isDropable, objects[0].effectCollision, objects[1].buffCollision));
        var projectiles = new Dictionary<int, NsProjectileScript>(); NsProjectileScriptParser.Load(ref projectiles);
        Assert.Equal((ProjectileControllType.ToRange, 12f, ProjectileControllType.Boomerang), (projectiles[1].controllType, projectiles[1].range, projectiles[3].controllType));
        var groups = new Dictionary<int, NsProjectileGroupScript>(); NsProjectileScriptParser.LoadGroup(ref groups);
        // Assert.Single both requires the group to hold exactly one projectile and returns it for
        // the offset check.
        Assert.Equal(new Vector3(0, 1, 0.5f), Assert.Single(groups[1].projectileList).offsetPos);
        var effects = new List<NsEffectScript>(); NsEffectScriptParser.Load(ref effects);
        Assert.Equal("Effect/Buff", effects.Find(e => e.index == 18).prefabName);
        var animations = new List<NsAnimationScript>(); NsAnimationScriptParser.Load(ref animations);
        Assert.Equal(2, animations.Find(a => a.name == "Klaizard").aniInfoList.Find(a => a.index == AnimationIndex.Attack).tagEventList.Count);
        var buffs = new Dictionary<int, NsBuffGroupScript>(); NsBuffScriptParser.Load(ref buffs);
        // Assert.IsType requires the exact subclass, not a base type, before characterIndex is
        // read.
        Assert.Equal(6, Assert.IsType<NsTransformBuffScript>(buffs[4].buffList[0]).characterIndex);
        var damages = new Dictionary<int, NsDamageScript>(); NsDamageScriptParser.Load(ref damages);
        Assert.Equal((3f, 0.3f), (damages[3].damage, damages[3].forceTime));
    }

    [Fact]
    public void PlayTablesLandInTheirScripts()
    {
        UseTables();
        var cameras = new List<NsCameraScript>(); NsCameraScriptParser.Load(ref cameras);
        // Camera rows are looked up by the hash of their name string, not by a row number.
        Assert.Equal(7f, cameras.Find(c => c.index == "bossCommand2".GetHashCode()).dist);
        // This parser takes the list without ref and fills it in place.
        var shakes = new List<NsCameraShakeScript>(); NsCameraShakeScriptParser.Load(shakes);
        Assert.Equal((NsShakeDir.RIGHT, 0.5f), (shakes[1].shakeDir, shakes[1].maxTime));
        var audio = new Dictionary<int, NsAudioInfo>(); NsAudioScriptParser.Load(ref audio);
        // The audio map is keyed by the hash of the clip path. The same key serves both the type
        // and loop checks.
        Assert.Equal((NsAudioType.BGM, true), (audio["Bgm/Field".GetHashCode()].type, audio["Bgm/Field".GetHashCode()].loop));
        var skills = new List<NsSkillBundle>(); NsSkillScriptParser.LoadAllSkill(ref skills);
        Assert.Contains(skills.Find(b => b.info.listID == 10).skillList, k => k.skillID == 1010);
        var sets = new Dictionary<int, NsSkillSetScript>(); NsSkillScriptParser.LoadSkillSet(ref sets);
        Assert.Equal(1010, sets[10].slotSkills[2]);
        var ai = new Dictionary<int, NsAIScript>(); NsAIScriptParser.Load(ref ai);
        Assert.Equal(0.5f, ai[0].aggro.updateTime);
        var aiAttacks = new List<NsAIAttackScript>(); NsAIAttackScriptParser.Load(ref aiAttacks);
        Assert.Equal(3f, aiAttacks[1].attackList[1].distanceOver);
        var modes = new Dictionary<int, NsGameModeScript>(); NsGameModeScriptParser.Load(ref modes);
        Assert.True(modes[0].ruleMap[GameRule.INDIVIDUAL]);
        var randoms = new Dictionary<int, NsRandomTableScript>(); NsRandomTableParser.Load(ref randoms);
        var drops = new Dictionary<int, NsItemDropTableScript>(); NsItemDropTableScriptParser.Load(ref drops);
        // Chains two tables: drop row 0 names a random table index, and that table's first object
        // must carry key value 2.
        Assert.Equal(2, randoms[drops[0].randomTableIndex]._objectList[0]._objects[0]._keyValue);
        var spawns = new List<NsNpcSpawnSequenceScript>(); NsNpcSpawnSequenceScriptParser.Load(ref spawns);
        Assert.Equal((true, 6), (spawns[0].m_spawnSequence[1].m_isBoss, spawns[0].m_spawnSequence[1].m_npcIndexList[0]));
        var bossCommands = new List<NsBossCommandScript>(); NsBossCommandScriptParser.Load(ref bossCommands);
        Assert.Equal(3f, bossCommands[0].timesInfo[1].beginTime);
        var timings = new List<NsTimingResultScript>(); NsTimingResultParser.Load(ref timings);
        Assert.True(timings[0].isCritical);
        // The play constants load through their own instance method rather than a separate parser.
        var constants = new NsPlayConstant(); constants.Load();
        Assert.Equal(0.3f, constants.stealthTransparent);
        var status = new NsPlayerStatusScript(); NsPlayerStatusParser.Load(status);
        Assert.Equal(2f, status.GetHp(2).status);
    }

    [Fact]
    public void StoreTablesLandInTheirScripts()
    {
        UseTables();
        var cash = new List<NsCashStoreItemsScript>(); NsCashStoreItemsScriptParser.Load(ref cash);
        Assert.Equal(500, cash.Find(c => c.productId == "jewel_to_money").numAquire);
        var skillStore = new List<NsSkillStoreItemsScript>(); NsSkillStoreItemsScriptParser.Load(ref skillStore);
        // Skill prices are compared as unsigned, so the expected value is 1000u.
        Assert.Equal(1000u, skillStore.Find(k => k.skillIndex == 1004).price);
        var upgrades = new List<NsUpgradeStoreItemsScript>(); NsUpgradeStoreItemsParser.Load(ref upgrades);
        Assert.Equal("icon_hp", upgrades.Find(u => u.type == StatusUpgradeType.Hp).icon);
        var achievements = new List<NsGpgAchievementScript>(); NsGpgAchievementScriptParser.Load(ref achievements);
        Assert.Equal(3, achievements.Find(a => a.id == "achievement_combo_3").numGoal);
        var quests = new List<NsContinuousQuestScript>(); NsContinuousQuestScriptParser.Load(ref quests);
        Assert.Equal((QuestRewardType.Jewel, 5), (quests[1].rewardType, quests[1].amountReward));
        var slang = new NsSlangScript(); NsSlangScriptParer.Load(slang);
        Assert.True(slang.IsExist("stupid"));
    }

    /// <summary>
    /// Each action builds a fresh map and loads into it, so a failed load leaves nothing shared.
    /// The keys match the Theory's first argument and the path UseTables writes.
    /// </summary>
    static readonly Dictionary<string, Action> Loaders = new Dictionary<string, Action>
    {
        ["Buff"] = () => { var m = new Dictionary<int, NsBuffGroupScript>(); NsBuffScriptParser.Load(ref m); },
        ["GameObject/Projectile"] = () => { var m = new Dictionary<int, NsProjectileScript>(); NsProjectileScriptParser.Load(ref m); },
        ["GameObject/ProjectileGroup"] = () => { var m = new Dictionary<int, NsProjectileGroupScript>(); NsProjectileScriptParser.LoadGroup(ref m); },
        ["Damage"] = () => { var m = new Dictionary<int, NsDamageScript>(); NsDamageScriptParser.Load(ref m); },
        ["GameMode/GameModeScript"] = () => { var m = new Dictionary<int, NsGameModeScript>(); NsGameModeScriptParser.Load(ref m); },
        ["RandomTable"] = () => { var m = new Dictionary<int, NsRandomTableScript>(); NsRandomTableParser.Load(ref m); },
        ["ItemDropTable"] = () => { var m = new Dictionary<int, NsItemDropTableScript>(); NsItemDropTableScriptParser.Load(ref m); },
        ["AI/AIScript"] = () => { var m = new Dictionary<int, NsAIScript>(); NsAIScriptParser.Load(ref m); },
        ["Audio"] = () => { var m = new Dictionary<int, NsAudioInfo>(); NsAudioScriptParser.Load(ref m); },
        ["Skill/SkillSetScript"] = () => { var m = new Dictionary<int, NsSkillSetScript>(); NsSkillScriptParser.LoadSkillSet(ref m); },
    };

    /// <summary>
    /// Each row repeats one key inside a single table. In the Audio row the repeat spans two lists:
    /// the SFX and BGM rows share the path 'Sound/Hit', which gives both the same hash key.
    /// </summary>
    [Theory]
    [InlineData("Buff", "<R><BUFF_GROUP_LIST><BUFF_GROUP INDEX='1'><BUFF_LIST/></BUFF_GROUP><BUFF_GROUP INDEX='1'><BUFF_LIST/></BUFF_GROUP></BUFF_GROUP_LIST></R>")]
    [InlineData("GameObject/Projectile", "<R><INFO_LIST><INFO INDEX='3'/><INFO INDEX='3'/></INFO_LIST></R>")]
    [InlineData("GameObject/ProjectileGroup", "<R><GROUP_LIST><GROUP INDEX='3'><INFO_LIST/></GROUP><GROUP INDEX='3'><INFO_LIST/></GROUP></GROUP_LIST></R>")]
    [InlineData("Damage", "<R><INFO_LIST><INFO INDEX='2'/><INFO INDEX='2'/></INFO_LIST></R>")]
    [InlineData("GameMode/GameModeScript", "<R><INFO_LIST><INFO INDEX='1'><RULE_LIST/></INFO><INFO INDEX='1'><RULE_LIST/></INFO></INFO_LIST></R>")]
    [InlineData("RandomTable", "<R><RANDOM_TABLE INDEX='4'/><RANDOM_TABLE INDEX='4'/></R>")]
    [InlineData("ItemDropTable", "<R><TABLE_LIST><ITEM INDEX='0'/><ITEM INDEX='0'/></TABLE_LIST></R>")]
    [InlineData("AI/AIScript", "<R><AI_LIST><AI INDEX='7'><BEHAVIOR_TREE/></AI><AI INDEX='7'><BEHAVIOR_TREE/></AI></AI_LIST></R>")]
    [InlineData("Audio", "<R><SFX_LIST><SFX PATH='Sound/Hit'/></SFX_LIST><BGM_LIST><BGM PATH='Sound/Hit'/></BGM_LIST></R>")]
    [InlineData("Skill/SkillSetScript", "<R><INFO_LIST><INFO INDEX='10'/><INFO INDEX='10'/></INFO_LIST></R>")]
    public void KeyedTablesRefuseADuplicateIndex(string table, string xml)
    {
        UseTables(table, xml);
        // The looked-up Action is passed straight to Assert.Throws. Any exception other than
        // ArgumentException, or none at all, fails the row.
        Assert.Throws<ArgumentException>(Loaders[table]);
    }

    [Fact]
    public void BuffRowsNeedTheirTypesNodeAndUnlistedTypesGetTheBaseScript()
    {
        // The Stun row has no child node; ChangeStatus carries its STATUS child, which supplies
        // the type and value.
        UseTables("Buff", "<R><BUFF_GROUP_LIST><BUFF_GROUP INDEX='1'><BUFF_LIST>"
            + "<BUFF TYPE='Stun' TIME='2'/><BUFF TYPE='ChangeStatus' TIME='3'><STATUS TYPE='ATTACK' VALUE='5'/></BUFF>"
            + "</BUFF_LIST></BUFF_GROUP></BUFF_GROUP_LIST></R>");
        var map = new Dictionary<int, NsBuffGroupScript>();
        NsBuffScriptParser.Load(ref map);
        // The type is compared exactly, so a Stun row that came back as any subclass of
        // NsBuffScript would fail here.
        Assert.Equal(typeof(NsBuffScript), map[1].buffList[0].GetType());
        Assert.Equal(BuffType.Stun, map[1].buffList[0].buffType);
        var status = Assert.IsType<NsChangeStatusBuffScript>(map[1].buffList[1]);
        // The TIME attribute of the BUFF row must reach the subclass alongside the STATUS values.
        Assert.Equal((StatusType.ATTACK, 5f, 3f), (status.statusType, status.value, status.time));

        // A second UseTables replaces the first folder. This Transform row lacks the child node
        // its type reads, and loading it is expected to throw NullReferenceException.
        UseTables("Buff", "<R><BUFF_GROUP_LIST><BUFF_GROUP INDEX='1'><BUFF_LIST><BUFF TYPE='Transform'/></BUFF_LIST></BUFF_GROUP></BUFF_GROUP_LIST></R>");
        Assert.Throws<NullReferenceException>(Loaders["Buff"]);
    }

    [Fact]
    public void AnimationEventsAreCheckedAndSortedByTime()
    {
        // The list table names the file T_AniInfo. The script's index, though, comes from the INFO
        // NAME 'T', as the hash check below shows.
        UseTables("Animation/AnimationListInfo", "<R><INFO_LIST><INFO INDEX='0' NAME='T_AniInfo'/></INFO_LIST></R>",
            "Animation/T_AniInfo", "<R><INFO NAME='T' LEGACY='true'/><ANI_LIST><ANI NAME='Attack' LENGTH='1'><CLIENT_EVENT_LIST>"
            + "<EVENT TAG_PARAM='attack_end' TIME='0.5'/><EVENT TAG_PARAM='nonsense' TIME='0.1'/><EVENT TAG_PARAM='sfx' TIME='0.2'/>"
            + "<EVENT TAG_PARAM='attack_start' TIME='0.3'/><EVENT TAG_PARAM='attack_start' TIME='0.4'/></CLIENT_EVENT_LIST></ANI></ANI_LIST></R>");
        var list = new List<NsAnimationScript>();
        NsAnimationScriptParser.Load(ref list);
        NsAnimationScript script = Assert.Single(list);
        Assert.Equal("T".GetHashCode(), script.index);
        var events = script.aniInfoList[0].tagEventList;
        // The events come back ordered by TIME (0.3, 0.4, 0.5). The 'nonsense' and 'sfx' rows do
        // not appear in the tag list.
        Assert.Equal(new[] { AnimationTag.attack_start, AnimationTag.attack_start, AnimationTag.attack_end }, events.ConvertAll(e => e.tagParameter));
        string log = "";
        // With two attack_start events and one attack_end, the check rejects the script and writes
        // a message naming attack_end to the log.
        Assert.False(NsAnimationScriptParser.IsValidScript(script, ref log));
        Assert.Contains("attack_end", log);
    }

    [Fact]
    public void MapShapesFollowTheirTypeAndAnUnknownTriggerStopsTheList()
    {
        // The map list row's NAME 'T' leads to the file Map/T_data. Trigger 21 has type None, and
        // the test expects the trigger list to stop there, so trigger 22 is never added.
        UseTables("Map/mapList", "<R><MAP_LIST><MAP ID='7' NAME='T' BGM_NAME='Bgm/T'/></MAP_LIST></R>",
            "Map/T_data", "<R><COLLIDER_LIST><POINT ID='3' TYPE='EventSphere'><ELEM_SPAWN_OBJECT TYPE='Start' X='1' MODEL='Prefab/Collider/Box'/>"
            + "<TRIGGER_LINK_LIST><TRIGGER_LINK ID='20'/></TRIGGER_LINK_LIST><SHAPE RADIUS='2'/></POINT></COLLIDER_LIST>"
            + "<TRIGGER_LIST><TRIGGER ID='20' TYPE='Time'><PARAM TIME='1.5'/><ACTION_LIST><ACTION TYPE='Stealth'/></ACTION_LIST></TRIGGER>"
            + "<TRIGGER ID='21' TYPE='None'><PARAM/><ACTION_LIST/></TRIGGER>"
            + "<TRIGGER ID='22' TYPE='Time'><PARAM TIME='1'/><ACTION_LIST/></TRIGGER></TRIGGER_LIST></R>");
        var maps = new List<NsMapScript>();
        NsMapScriptParser.LoadMapList(maps);
        // LoadMapList must run first: LoadAllMapInfo fills in the maps that the list created.
        NsMapScriptParser.LoadAllMapInfo(maps);
        NsMapScript map = Assert.Single(maps);
        Assert.Equal((7u, "Bgm/T"), (map.mapID, map.bgmName));
        NsEventColliderInfo col = Assert.Single(map.colliderList);
        // The EventSphere's RADIUS 2 becomes a size of (2, 2, 2), and the spawn element's X='1'
        // becomes the position's x.
        Assert.Equal((new Vector3(2, 2, 2), 1f, "Prefab/Collider/Box"), (col._size, col._pos.x, col._modelName));
        Assert.Equal(20u, Assert.Single(col._triggerIDLink));
        // Only trigger 20 remains. It is the time subclass, and its PARAM TIME 1.5 becomes
        // activeTime.
        NsTimeTriggerInfo trigger = Assert.IsType<NsTimeTriggerInfo>(Assert.Single(map.triggerList));
        Assert.Equal((1.5f, TriggerActionType.Stealth), (trigger.activeTime, Assert.Single(trigger.actionList).actionType));
    }
}
