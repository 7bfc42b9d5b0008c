/*
 * Runs one play stage as a scene state: it places the player, spawns and approaches NPCs through
 * the spawn manager, and turns NPC attack windows into timed touch judgements that drive scoring,
 * fever mode and the boss command mini-game. Update is the per-frame hub: it reads touches, asks
 * NsTimeRangerPickerManager for a result on the current attack id, and passes that result to
 * ProcessPickResult. Attack ids are queued in m_attackIdList, with m_currentAttackId at the head
 * or uint.MaxValue when none is pending. Tutorial steps, fever mode and boss command mode each
 * move forward through coroutines tagged "ps". OnExit kills those coroutines, and OnCharacterDead,
 * OnStageClear and the game-over path decide what runs next.
 */
using UnityEngine;
using PlayFab.ClientModels;
using System.Collections.Generic;

public class NsPlayScene : NsBaseGameScene
{
    /// <summary>
    /// Added as a component in OnEnter and destroyed in OnExit; its sequence-change and stage-end
    /// events call back into this scene.
    /// </summary>
    FFNpcSpawnManager m_spawnManager = null;
    GameObject m_scriptParentObject = null;
    NsGroundScroller m_groundScroller = null;

    /// <summary>
    /// Owns every pending attack timing window, keyed by attack id; Update feeds it the current NPC
    /// animation time each frame.
    /// </summary>
    NsTimeRangerPickerManager m_timing = new NsTimeRangerPickerManager();
    /// <summary>
    /// Source of attack ids. GenerateNpcAttackID post-increments it, so ids start at 0 and rise by
    /// one for each timing added.
    /// </summary>
    uint m_npcAttackOrderId = 0;
    /// <summary>
    /// Pending attack ids in the order they were added; RemoveAttckId promotes the first entry when
    /// the current one is removed.
    /// </summary>
    List<uint> m_attackIdList = null;
    /// <summary>
    /// Id of the timing Update judges. uint.MaxValue means no timing is pending, which Update
    /// checks before looking anything up.
    /// </summary>
    uint m_currentAttackId;

    /// <summary>
    /// x holds the close-up length and y the close-up time, both loaded from NsPlayConstant and
    /// passed to SetCloseUp on a critical success.
    /// </summary>
    Vector2 m_crazyCameraEffectFactor = new Vector2();

    NsScoreManager m_score = null;
    NsPlaySceneUI m_uiScene = null;
    bool m_isCurrentBoss = false;

    GameObject m_cameraFeverEffect = null;
    GameObject m_cameraStageCompleteEffect = null;

    /// <summary>
    /// Boss command data for the current stage; when null, SetBossCommandMode does nothing.
    /// </summary>
    NsBossCommandScript m_currentStageBossCmdScript = null;
    /// <summary>
    /// Index of the next boss command window. CheckBossCommand and the time-over coroutine advance
    /// it or judge against it, and the success replay reuses it.
    /// </summary>
    int m_currentBossJudgeIndex;
    /// <summary>
    /// Boss command phase: 0 is off, 1 is the intro, 2 is user input and 3 is the success replay.
    /// Each ProgressBossCommandMode call adds one, and ClearBossCommandMode resets it to 0.
    /// </summary>
    int m_bossCommandMode = 0;
    /// <summary>
    /// Set to the window count when the success replay starts; ProgressBossCommandAttack counts it
    /// down.
    /// </summary>
    int m_numBossCommandModeAttack = 0;

    NsNPCObject m_currentNpc = null;
    NsCharacterObject m_player = null;

    /// <summary>
    /// Alternates between Skill2 and Skill3 on every SetPlayerAttackState call. Fever attacks use
    /// it, and SetPlayerFastMove picks Run2 when it is Skill2.
    /// </summary>
    SkillSlot m_lastFeverSkill;

    NsTimingResultScript m_lastResultScript = null;

    /// <summary>
    /// Non-null only while CoroutineApproachingNpc runs. CoroutineAfterSkillUse reads it to decide
    /// whether the player should resume walking.
    /// </summary>
    System.Collections.Generic.IEnumerator<float> m_approachNpcCoroutine = null;
    System.Collections.Generic.IEnumerator<float> m_colorLerpDelayCoroutine = null;
    System.Collections.Generic.IEnumerator<float> m_colorLerpCoroutine = null;
    /// <summary>
    /// Set when a boss command fails and reset only in OnEnter; while set, killing the boss skips
    /// the boss command bonus.
    /// </summary>
    bool m_isFailedToBossCommand = false;
    int m_lastBossCommandScore = 0;
    int m_lastStageClearScore = 0;

    TutorialStep m_tutorialStep;

    /// <summary>
    /// Counts fever activations since OnEnter and is reported to the fever-count quest.
    /// </summary>
    int m_numFeverInStage = 0;
    /// <summary>
    /// Cleared when fever begins and set when an NPC dies by system during that span; it decides
    /// the all-kill-in-fever quest result.
    /// </summary>
    bool m_isExistSystemDeadInFever = false;

    public bool isCurrentBoss { get { return m_isCurrentBoss; } }
    public bool isBossCommandMode { get { return m_bossCommandMode > 0; } }
    public bool isBossCommandModeIntro { get { return m_bossCommandMode == 1; } }
    public bool isBossCommandModeUserInput { get { return m_bossCommandMode == 2; } }
    public bool isFailedToBossCommand { get { return m_isFailedToBossCommand; } }
    private bool isBasicTutorial
    {
        get { return m_tutorialStep == TutorialStep.Basic1 || m_tutorialStep == TutorialStep.Basic2; }
    }

    /// <summary>
    /// Sets up the stage. Player status must be initialised before the HP bar is filled, and the
    /// spawn manager must exist before the intro or tutorial coroutine calls BeginStage on it.
    /// </summary>
    public override void OnEnter()
    {
        // setting player character on initial point
        m_player = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        m_player.SetPosition(new Vector3(0, 0, NsSingletonManaged<NsPlayConstant>.instance.standardPosZ));
        m_player.SetRotation(NsDefine.LeftBaseYRotation, false);
        SetPlayerNormalMove();
        InitializePlayerStatus();
        // setting camera target
        NsSingletonBehaviour<NsCameraManager>.instance.ChangeTarget(m_player.gameObject, false);
        // setting game data of this scene
        m_scriptParentObject = GameObject.Find("PlaySceneScript");
        // Spawn manager and related scripts are attached to the scene object named
        // PlaySceneScript; an empty GameObject is created to hold them if none exists.
        if (m_scriptParentObject == null)
        {
            m_scriptParentObject = new GameObject();
        }
        m_spawnManager = m_scriptParentObject.AddComponent<FFNpcSpawnManager>();
        m_spawnManager.Initialize(m_player);
        m_spawnManager.AddListenerOnChangedSequence(this.OnChangedNpcSpawnSequence);
        m_spawnManager.AddListenerOnStageEnd(this.OnStageClear);
        m_groundScroller = Object.FindObjectOfType<NsGroundScroller>();
        AddPostEffect();
        m_timing.Initialize();
        NsSingletonManaged<NsRoomManager>.instance.StartGame();
        m_crazyCameraEffectFactor.x = NsSingletonManaged<NsPlayConstant>.instance.crazyCameraEffectLength;
        m_crazyCameraEffectFactor.y = NsSingletonManaged<NsPlayConstant>.instance.crazyCameraEffectTime;
        // The fever and stage-complete effects are loaded once, instantiated as children of the
        // current camera so they follow the view, and kept inactive until fever or stage clear
        // turns them on.
        m_cameraFeverEffect = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>
            ("Prefab/Effect/FeverCameraEffect", NsBundleInfo.PrefabEffect);
        m_cameraFeverEffect = Object.Instantiate(m_cameraFeverEffect);
        m_cameraFeverEffect.transform.SetParent(NsSingletonBehaviour<NsCameraManager>.instance.currCamera.transform);
        m_cameraFeverEffect.transform.localPosition = new Vector3(-3.14f, 0.54f, 2.31f);
        m_cameraFeverEffect.transform.localRotation = Quaternion.Euler(-4, 8, -90);
        m_cameraFeverEffect.SetActive(false);
        m_cameraStageCompleteEffect = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>
            ("Prefab/Effect/Firework01_Loop", NsBundleInfo.PrefabEffect);
        m_cameraStageCompleteEffect = Object.Instantiate(m_cameraStageCompleteEffect);
        m_cameraStageCompleteEffect.transform.SetParent(NsSingletonBehaviour<NsCameraManager>.instance.currCamera.transform);
        m_cameraStageCompleteEffect.transform.localPosition = new Vector3(0, -2.22f, 5.4f);
        m_cameraStageCompleteEffect.SetActive(false);
        // Resets the attack-id queue so the first timing gets id 0 and becomes current at once,
        // because m_currentAttackId starts at the sentinel.
        m_npcAttackOrderId = 0;
        m_attackIdList = new List<uint>();
        m_currentAttackId = uint.MaxValue;
        m_isCurrentBoss = false;
        m_isFailedToBossCommand = false;
        m_lastBossCommandScore = 0;
        m_lastStageClearScore = 0;
        m_score = NsSingletonManaged<NsScoreManager>.instance;
        m_uiScene = NsSingletonManaged<NsGUIManager>.instance.playSceneUI;
        m_uiScene.SetScore(m_score.score, m_score.score);
        m_uiScene.SetCombo(m_score.combo);
        m_uiScene.SetFeverProgress(m_score.feverGaugeRate);
        m_uiScene.SetEnableGamePlayUI(false);
        m_uiScene.SetCurrentHP((uint)m_player.GetStatusValue(StatusType.HP), true);
        m_currentStageBossCmdScript = NsSingletonManaged<NsScriptManager>.instance.GetBossCommandScript(
                                            NsSingletonManaged<NsMyInfo>.instance.currentStage);
        m_bossCommandMode = 0;
        m_currentNpc = null;
        m_approachNpcCoroutine = null;
        m_score.SetCrazyComboAction(this.OnTimeOverCrazyCombo, this.OnChangedCrazyComboMultiplier);
        m_numFeverInStage = 0;
        m_isExistSystemDeadInFever = false;
        {
            // Shows the equipped skill's icon on the skill button when its slot exists in the
            // current skill set; otherwise the button is disabled.
            NsGameSaveData.NsDetail saveData = NsSingletonManaged<NsGameSaveData>.instance.LoadSaveData();
            NsSkillSetScript skillSetScript = NsSingletonManaged<NsScriptManager>.instance.GetSkillSetScript(m_player.skillManager.currSkillSetIndex);
            NsSkillSlot skillSlot = m_player.skillManager.GetSkillSlot(skillSetScript.FindSlot(saveData.equippedSkill));
            if (skillSlot != null)
            {
                m_uiScene.SetSkillButtonIcon(skillSlot.script.iconFileName);
            }
            else
            {
                m_uiScene.DisableSkillButton();
            }
        }
        NsSingletonBehaviour<NsAudioManager>.instance.PlayBGM(NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, true, true);
        NsCoroutine.RunCoroutine(CoroutineSpecialFadeIn(), "ps");
        // A skill cooldown left over from an earlier stage is shown again instead of starting
        // ready.
        float leftcooltime = NsSingletonManaged<NsMyInfo>.instance.GetLeftSkillCooltime();
        if (0 < leftcooltime)
        {
            m_uiScene.SetSkillCooltime(leftcooltime, NsSingletonManaged<NsMyInfo>.instance.currentSkillMaxCooltime);
        }
        // Tutorial progress is stored as an int game status. Any step up to Basic2 restarts the
        // tutorial from Basic1, which is why a half-finished basic tutorial is replayed. Later
        // steps go straight to the normal stage intro.
        m_tutorialStep = (TutorialStep)NsSingletonManaged<NsMyInfo>.instance.GetGameStatus(GameStatusType.IsPlayedTutorial);
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetTutorialClosedAction(this.OnClosedTutorialInfoUI);
        if (m_tutorialStep == TutorialStep.None ||
            m_tutorialStep == TutorialStep.Basic1 ||
            m_tutorialStep == TutorialStep.Basic2)
        {
            m_tutorialStep = TutorialStep.Basic1;
            NsCoroutine.RunCoroutine(CoroutineTutorialBasic1(), "ps");
        }
        else
        {
            NsCoroutine.RunCoroutine(CoroutineIntroEffect(), "ps");
        }
        NsSingletonBehaviour<AndroidManager>.instance.SetShowAdmobBanner(true);
    }

    /// <summary>
    /// Plays the screen-in transition, drops the fade texture after one frame, and enables the
    /// gameplay UI two seconds later.
    /// </summary>
    IEnumerator<float> CoroutineSpecialFadeIn()
    {
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetHorizonTextureOutEffect();
        yield return NsCoroutine.WaitForSeconds(NsDefine.FrameTime);
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.DisableFadeTexture();
        yield return NsCoroutine.WaitForSeconds(2.0f);
        m_uiScene.SetEnableGamePlayUI(true);
    }

    /// <summary>
    /// Unless the constant says to skip it, waits 2 s, shows the stage entry banner and waits 2 s
    /// more. Only then does it start the stage's spawn sequence and count a play toward the
    /// accumulating quest.
    /// </summary>
    IEnumerator<float> CoroutineIntroEffect()
    {
        if (NsSingletonManaged<NsPlayConstant>.instance.isSkipPlayStageIntro == false)
        {
            yield return NsCoroutine.WaitForSeconds(2.0f);
            m_uiScene.EnableStageEntryEffect(NsSingletonManaged<NsMyInfo>.instance.currentStage, 1.0f, 1.0f);
            yield return NsCoroutine.WaitForSeconds(2.0f);
        }
        m_spawnManager.BeginStage(NsSingletonManaged<NsMyInfo>.instance.currentStage);
        CheckAccumProgressQuest(ContinuousQuestType.QuestPlay);
    }

    /// <summary>
    /// Called when a tutorial panel closes. Each step resumes time, moves to the next step and
    /// starts what that step was holding back: Basic1 leads to the Basic2 drill, Basic2 to the
    /// stage intro, FeverMode to the real fever, and BossCommand to the real boss command. The new
    /// step is then saved locally and sent as the gameStatus user data on every close, even when
    /// the switch matched nothing.
    /// </summary>
    void OnClosedTutorialInfoUI()
    {
        Time.timeScale = 1.0f;

        switch (m_tutorialStep)
        {
            case TutorialStep.Basic1:
                m_tutorialStep = TutorialStep.Basic2;
                NsCoroutine.RunCoroutine(CoroutineTutorialBasic2(), "ps");
                break;
            case TutorialStep.Basic2:
                m_tutorialStep = TutorialStep.FeverMode;
                NsCoroutine.RunCoroutine(CoroutineIntroEffect(), "ps");
                break;
            case TutorialStep.FeverMode:
                m_tutorialStep = TutorialStep.BossCommand;
                BeginFeverMode();
                break;
            case TutorialStep.BossCommand:
                m_tutorialStep = TutorialStep.End;
                BeginBossCommmandMode();
                break;
        }

        NsSingletonManaged<NsMyInfo>.instance.SetGameStatus(GameStatusType.IsPlayedTutorial, (int)m_tutorialStep);
        NsSingletonBehaviour<NsPlayfabManager>.instance.SendUserData("gameStatus",
                                NsStringUtil.FromArray(NsSingletonManaged<NsMyInfo>.instance.gameStatus));
    }

    /// <summary>
    /// Opening of the basic tutorial: after two 2 s pauses it freezes time with the first tutorial
    /// page, and OnClosedTutorialInfoUI continues from there.
    /// </summary>
    IEnumerator<float> CoroutineTutorialBasic1()
    {
        m_uiScene.SetEnableTutorial(true);
        yield return NsCoroutine.WaitForSeconds(2.0f);
        m_uiScene.SetNotifyTutorial(true);
        yield return NsCoroutine.WaitForSeconds(2.0f);
        ShowTutorialPanelAndTimeStop(TutorialUIPage.Page0_Basic);
    }

    /// <summary>
    /// Sets Time.timeScale to 0 so scaled waits and animations stop while the panel is open;
    /// OnClosedTutorialInfoUI restores it to 1.
    /// </summary>
    void ShowTutorialPanelAndTimeStop(TutorialUIPage page)
    {
        Time.timeScale = 0.0f;
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowTutorialPanel(page);
    }

    
    /// <summary>
    /// Guided drill against one NPC built from character script 5, spawned at
    /// NsDefine.NpcInitialPosition from the player and raised by that script's initial height. It
    /// loops until that NPC dies, then hides the tutorial UI, lets the player walk on and shows the
    /// next page.
    /// </summary>
    IEnumerator<float> CoroutineTutorialBasic2()
    {
        m_player.CancelDirMove();
        m_player.stateManager.ChangeState(GameObjectState.IDLE, null);
        NsCharacterScript charscript = NsSingletonManaged<NsScriptManager>.instance.GetCharacterScript(5);
        Vector3 relSpawnPos = m_player.position + NsDefine.NpcInitialPosition;
        relSpawnPos.y += charscript.initialHeightPos;
        NsNPCObject npc = NsSingletonManaged<NsClientObjectManager>.instance.CreateNPC(charscript, TeamType.Blue, relSpawnPos, NsDefine.RightBaseYRotation);
        npc.SetTargetPlayer(m_player);
        m_currentNpc = npc;

        while (true)
        {
            // Waits for an NPC attack, then freezes the NPC at 90% of the way from its
            // TimingEasyBegin tag to its attack tag. For example, tags at 0.5 and 1.0 give a check
            // time of 0.95, so the player is shown where to tap just before the hit.
            bool isAttackBegun = false;
            float checkTime = 0.0f;
            while (true)
            {
                if (npc.IsAttack())
                {
                    if (isAttackBegun == false)
                    {
                        isAttackBegun = true;
                        NsTagEventInfo tagBegin = npc.aniManager.FindNextTag(AnimationTag.TimingEasyBegin);
                        NsTagEventInfo tagAttack = npc.aniManager.FindNextTag(AnimationTag.attack);
                        checkTime = tagBegin.time + (tagAttack.time - tagBegin.time) * 0.9f;
                    }
                    if (npc.aniManager.GetTime() >= checkTime)
                    {
                        npc.aniManager.SetAnimationSpeed(0.0f);
                        m_uiScene.SetEnableTutorialTouchLead(true);
                        break;
                    }
                }
                // If the attack finishes before the freeze point is reached, the loop leaves
                // without freezing and goes straight to waiting for the player.
                if (isAttackBegun == true && npc.IsAttack() == false)
                {
                    break;
                }
                yield return 0.0f;
            }

            // Waits until the player's attack state begins, which Update's touch handling starts,
            // then shows the Good feedback for 0.5 s.
            while (true)
            {
                if (m_player.IsAttack())
                {
                    m_uiScene.SetEnableTutorialTouchLead(false);
                    m_uiScene.SetEnableTutorialGood(true);
                    break;
                }
                yield return 0.0f;
            }
            yield return NsCoroutine.WaitForSeconds(0.5f);
            m_uiScene.SetEnableTutorialGood(false);
            if (npc.IsDead())
            {
                break;
            }
        }

        m_uiScene.DisableBlocked();
        yield return NsCoroutine.WaitForSeconds(0.5f);
        m_uiScene.SetEnableTutorialGood(false);
        m_uiScene.SetNotifyTutorial(false);
        m_uiScene.SetEnableTutorial(false);

        SetPlayerNormalMove();        
        ShowTutorialPanelAndTimeStop(TutorialUIPage.Page1_Fail);
    }

    /// <summary>
    /// Tears down everything the scene created or attached. Every coroutine this class starts uses
    /// the "ps" tag, so KillCoroutinesTag stops all of them, including any still waiting.
    /// </summary>
    public override void OnExit()
    {
        Object.DestroyImmediate(m_spawnManager);
        NsSingletonManaged<NsPostEffectManager>.instance.DettachAllEffect();
        NsSingletonManaged<NsTriggerManager>.instance.Reset();
        NsSingletonManaged<NsBillboardUIManager>.instance.Destroy();
        NsSingletonBehaviour<NsEffectManager>.instance.Destroy();
        NsSingletonManaged<NsClientObjectManager>.instance.Destroy();
        NsSingletonBehaviour<NsResourceManager>.instance.UnloadUnused();
        NsSingletonBehaviour<NsCameraManager>.instance.RemoveUsedCamera();
        NsSingletonManaged<NsScoreManager>.instance.Destroy();
        NsCoroutine.KillCoroutinesTag("ps");
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetTutorialClosedAction(null);
        NsSingletonBehaviour<AndroidManager>.instance.SetShowAdmobBanner(false);
    }

    /// <summary>
    /// First half of a continue: removes the grayscale, respawns the player and refills the HP bar.
    /// It freezes a living current NPC by turning off its AI, dropping queued attack orders and
    /// resetting its attack manager, then unmutes whichever BGM the death muted.
    /// </summary>
    public void OnPlayerResurrectionVerse1()
    {
        NsSingletonManaged<NsPostEffectManager>.instance.SetActive(NsPostEffectType.GrayScale, false);
        m_player.stateManager.ChangeState(GameObjectState.RESPAWN, null);
        m_uiScene.SetCurrentHP((uint)m_player.GetStatusValue(StatusType.HP), true);
        if (m_currentNpc != null && !m_currentNpc.IsDead())
        {
            m_currentNpc.SetEnableAi(false);
            m_currentNpc.aimanager.ClearAttackOrder();
            m_currentNpc.attackManager.Reset();
        }
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/HeroResurrection", 1.0f);
        NsSingletonBehaviour<NsAudioManager>.instance.SetMute(NsAudioType.BGM,
            isCurrentBoss ? "Bgm/Obstacle_boss" : NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, false);
        CheckAccumProgressQuest(ContinuousQuestType.QuestContinue);
    }

    /// <summary>
    /// Second half of a continue: wakes the NPC frozen by OnPlayerResurrectionVerse1 in a damaged
    /// state and pushes it backwards against its view direction, using the same argument order
    /// SetPlayerFastApproachToNpc uses (distance 3, duration 0.2).
    /// </summary>
    public void OnPlayerResurrectionVerse2()
    {
        if (m_currentNpc != null && !m_currentNpc.IsDead())
        {
            m_currentNpc.SetEnableAi(true);
            m_currentNpc.stateManager.ChangeState(GameObjectState.DAMAGED, null);
            m_currentNpc.aimanager.ChangeAiState(AIType.Damage, false);
            m_currentNpc.SetForceUniformDir(-m_currentNpc.viewDir, 3.0f, 0.0f, 0.2f, 0.0f);
        }
    }

    /// <summary>
    /// Per-frame loop, skipped entirely while the play UI is paused. The timing manager is updated
    /// with the current NPC's animation time only when an attack id is pending; otherwise it gets
    /// 0.
    /// </summary>
    void Update()
    {
        if (m_uiScene.isPause)
        {
            return;
        }

        NsDecisionProcess.ProcessDecision();
        NsSingletonManaged<NsTriggerManager>.instance.Update();
        float deltaTime = Time.deltaTime;
        float currentTime = 0.0f;
        bool isValidTiming = (uint.MaxValue != m_currentAttackId);
        NsTimeRangerPickerManager.NsTimingInfo timingInfo = null;
        if (isValidTiming)
        {
            timingInfo = m_timing.GetTimingByAttackId(m_currentAttackId);
            currentTime = m_currentNpc.aniManager.GetTime();
        }

        m_timing.Update(currentTime, deltaTime);

        NsCharacterObject player = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        if (player.IsDead() == false)
        {
            // A touch is a left-button or primary-touch press that did not land on UI. It can
            // trigger a boss command judgement, a fever attack or a timing judgement, depending on
            // mode.
            bool istouch = Input.GetMouseButtonDown(0) && !m_uiScene.IsTouchedUI();
            // Boss command taps are judged only in the user-input phase and only while windows
            // remain, so extra taps after the last window are ignored.
            if (istouch && isBossCommandModeUserInput && m_currentBossJudgeIndex < m_currentStageBossCmdScript.timesInfo.Count)
            {
                CheckBossCommand();
            }

            if (player.isFeverMode && istouch)
            {
                if (player.stateManager.GetCurrStateType() != GameObjectState.ATTACK)
                {
                    SetPlayerAttackState(SkillSlot.Attack, false);
                }
            }
            // True once the NPC's attack manager reports every pushed attack as processed. A touch
            // at that point has no window to judge, so result stays None and the touch counts as a
            // miss.
            bool isTimingBeginPoint = (m_currentNpc != null && m_currentNpc.attackManager.IsAllAttackProcessed());
            TimingResult result = TimingResult.None;
            if (istouch && !player.isFeverMode && m_currentNpc != null && !isBossCommandMode)
            {
                if (!isTimingBeginPoint)
                {
                    // In the basic tutorial a too-early tap is erased and the rest of the frame,
                    // including camera and ground updates, is skipped, so the player can try again
                    // on the same attack.
                    result = m_timing.PickTime(currentTime, timingInfo);
                    // timing end disable first time when occured timing result is TooEarly.
                    if (isBasicTutorial && result == TimingResult.TooEarly)
                    {
                        m_timing.ClearTooEarlyJudgeInTutorial();
                        return;
                    }
                }
                // Any touch that is not a success, including one with no window to judge, shakes
                // the player, shows the blocked marker and plays the error sound.
                if (result != TimingResult.Success)
                {
                    player.modelManager.SetShake(0.1f, 30, 0.3f, Vector3.right);
                    m_uiScene.EnableBlocked(player);
                    NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/TimingError", 1.0f);
                }
            }
            else if (null != timingInfo && timingInfo.m_result == TimingResult.TooLate)
            {
                if (isTimingBeginPoint)
                {
                    RemoveTiming(m_currentAttackId);
                }
                else
                {
                    result = timingInfo.m_result;
                }
            }

            // Every judged result first tells the NPC one attack was handled. A null timingInfo
            // here can only come from a touch with no current attack id and is scored as a plain
            // attack with zero accuracy.
            if (result != TimingResult.None)
            {
                m_currentNpc.attackManager.NotifyProcessedAttack();
                if (null != timingInfo)
                {
                    ProcessPickResult(result, m_timing.lastResultInfo, timingInfo.m_action, timingInfo.m_isProjectile, timingInfo.m_resultAccuracy);
                }
                else
                {   // fever mode
                    ProcessPickResult(result, m_timing.lastResultInfo, ActionAfterTiming.Attack, false, 0.0f);
                }
            }
        }

        if (null != m_groundScroller)
        {
            m_groundScroller.UpdateStandardPositionX(player.position.x);
        }

        UpdateCameraDistance();
    }

    /// <summary>
    /// Pulls the camera in as the NPC gets closer: ratio = 0.7 + squared distance / 100, capped at
    /// 1. At 3 units apart that is 0.7 + 9/100 = 0.79, and from about 5.48 units (squared distance
    /// 30) it stays at 1.
    /// </summary>
    private void UpdateCameraDistance()
    {
        if (m_currentNpc == null || this.isBossCommandMode)
        {
            return;
        }
        NsCamera camera = NsSingletonBehaviour<NsCameraManager>.instance.currCamera;
        float closeDistance = m_currentNpc.property.attackRange + 1.0f;
        closeDistance *= closeDistance;
        float distance = (m_player.position - m_currentNpc.position).sqrMagnitude;
        float minDistanceRate = 0.7f;
        float ratio = minDistanceRate + distance / 100.0f;
        camera.SetDistanceSmooth(ratio > 1.0f ? 1.0f : ratio);
    }

    /// <summary>
    /// Shows motion blur for 0.5 s of unscaled time on a critical success; low-quality mode skips
    /// it.
    /// </summary>
    IEnumerator<float> CoroutineMotionBlur()
    {
        if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality)
        {
            yield break;
        }
        NsSingletonManaged<NsPostEffectManager>.instance.SetActive(NsPostEffectType.MotionBlur, true);
        yield return NsCoroutine.WaitForSecondsUnscaled(0.5f);
        NsSingletonManaged<NsPostEffectManager>.instance.SetActive(NsPostEffectType.MotionBlur, false);
    }

	/// <summary>
	/// A critical success heals the player by 1 HP with an absorb effect and refreshes the HP bar
	/// at once.
	/// </summary>
	void AbsorbHPOnCrazyCombo()
	{
		NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect((short)NsClientEffectType.PlayCrazythAbsorb, m_player.position);
		m_player.AddHP(1.0f);
		m_uiScene.SetCurrentHP((uint)m_player.GetStatusValue(StatusType.HP), true);
	}

    /// <summary>
    /// Applies one judged result. A success plays the chosen follow-up action, applies any deferred
    /// hit, updates combo, score, quests and sound. A failure breaks the combo, except after an
    /// opportunity attack, and lets the deferred hit land. A critical result clears every pending
    /// timing; any other result removes only the current one.
    /// </summary>
    void ProcessPickResult(TimingResult result, NsTimingResultScript resultScript, ActionAfterTiming action, bool isProjectile, float accuracy)
    {
        m_lastResultScript = resultScript;
        bool isSkipCollide = false;
        bool isCritical = (resultScript != null ? resultScript.isCritical : false);
        switch (result)
        {
            case TimingResult.Success:
                {
                    if (isCritical)
                    {
                        NsCoroutine.RunCoroutine(CoroutineMotionBlur(), "ps");
                        AbsorbHPOnCrazyCombo();
                        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.SetCloseUp(m_crazyCameraEffectFactor.x, m_crazyCameraEffectFactor.y);
                        // On a critical attack-type success the NPC's animation is moved forward
                        // to its attack tag, so the counter follows straight away.
                        NsTagEventInfo info = m_currentNpc.aniManager.FindNextTag(AnimationTag.attack);
                        if (info != null && action == ActionAfterTiming.Attack)
                        {
                            m_currentNpc.aniManager.SetTime(info.time);
                        }

                        // A critical success against a projectile always becomes a defense. Any
                        // action other than Attack, OpportunityAttack or Defense (Evade) becomes
                        // an attack, so a critical evade never happens.
                        if (isProjectile)
                        {
                            action = ActionAfterTiming.Defense;
                        }
                        else if (action != ActionAfterTiming.Attack && action != ActionAfterTiming.OpportunityAttack && action != ActionAfterTiming.Defense)
                        {
                            action = ActionAfterTiming.Attack;
                        }
                        m_uiScene.EnableFullscreenTextureBlink(NsDefine.CrazyComboScreenTextureColor, 0.3f, 0);
                    }

                    switch (action)
                    {
                        case ActionAfterTiming.Attack:
                            // Freezes every living NPC's motion while the player's counter attack
                            // plays.
                            SetPlayerAttackState(SkillSlot.Skill0, isCritical);
                            SetEnableAllNpcMotion(false);
                            break;
                        case ActionAfterTiming.Defense:
                            m_player.stateManager.ChangeState(GameObjectState.DEFENSE, null);
                            // Defending against a melee hit returns to idle after 1 s; against a
                            // projectile the player stays in defense.
                            if (!isProjectile)
                            {
                                NsCoroutine.RunCoroutine(CoroutineDefenseToIdle(), "ps");
                            }
                            break;
                        case ActionAfterTiming.Evade:
                            // Evade sets the skip flag so ProcessDeferredCollision drops the hit
                            // that was held back, and it is the only action that launches no
                            // success effect.
                            isSkipCollide = true;
                            m_player.stateManager.ChangeState(GameObjectState.EVADE, null);
                            break;
                        case ActionAfterTiming.OpportunityAttack:
                            NsCoroutine.RunCoroutine(CoroutineOpportunityAttack(m_currentNpc, isCritical), "ps");
                            NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.OppAttack, 1);
                            CheckAccumProgressQuest(ContinuousQuestType.QuestOppAttack);
                            break;
                    }

                    NsLog.Log("----pick success {0}, {1}", Time.time, result);
                    if (action != ActionAfterTiming.Evade)
                    {
                        NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect((short)NsClientEffectType.PickSuccess, m_player.position);
                    }
                    // On success a held-back NPC melee hit is discarded, while a held-back
                    // projectile hit is still applied unless the action was evade.
                    ProcessDeferredCollision(isSkipCollide, false);
                    // Crazy combo and score are read before and after the update so the UI can
                    // animate from old to new values and the sound can tell whether the crazy
                    // combo grew.
                    int oldCrazy = m_score.crazyCombo;
                    m_score.AddCombo(resultScript);
                    int oldScore = m_score.score;
					NsTuple<int, int> diffScore = m_score.AddScore(accuracy, m_currentNpc.property.difficulty, m_isCurrentBoss, m_player.isFeverMode);
                    int newScore = m_score.score;
                    m_uiScene.SetScore(oldScore, newScore);
                    m_uiScene.SetSingleScore(diffScore.First, diffScore.Second, accuracy);
                    int newCombo = m_score.combo;
                    int newCrazy = m_score.crazyCombo;
                    m_uiScene.SetCombo(newCombo);
                    m_uiScene.SetCrazyCombo(newCrazy, oldCrazy, m_score.currentCrazyMultiply);
                    NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.Combo, newCombo);
                    NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.CrazyCombo, newCrazy);
                    CheckQuest(ContinuousQuestType.QuestCombo, newCombo);
                    CheckQuest(ContinuousQuestType.QuestCrazyCombo, newCrazy);
                    CheckQuest(ContinuousQuestType.QuestScore, newScore);
                    if (oldCrazy == m_score.crazyCombo)
                    {
                        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/TimingSuccess", 1.0f);
                    }
                    else
                    {
                        // The crazy sound rises 0.2 in pitch per crazy combo step, capped at 2: a
                        // crazy combo of 3 plays at 1.6, and 5 or more plays at 2.0.
                        float pitch = 1.0f + m_score.crazyCombo * 0.2f;
                        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/TimingCrazy", pitch > 2.0f ? 2.0f : pitch);
                    }
                    break;
                }
            default:
                {
                    // Failing an opportunity attack only gives the NPC its AI back, which
                    // CheckPlayerOpportunityAttack turned off, and keeps the combo; any other
                    // failure resets it.
                    if (action == ActionAfterTiming.OpportunityAttack)
                    {
                        m_currentNpc.SetEnableAi(true);
                    }
                    else
                    {
                        CancelCombo();
                    }

                    // On failure the held-back hit is applied for both NPC and projectile
                    // attackers, so the player takes the hit.
                    ProcessDeferredCollision(isSkipCollide, true);
                    m_uiScene.EnableFailedTimingResultEffect(result == TimingResult.TooEarly, m_player.position, 0.3f);
                    NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/TimingError", 1.0f);
                }
                break;
        }
        if (isCritical == false)
        {
            RemoveTiming(m_currentAttackId);
        }
        else
        {
            RemoveAllTiming();
        }
    }

    /// <summary>
    /// Returns the player from defense to idle after one second of scaled time.
    /// </summary>
    IEnumerator<float> CoroutineDefenseToIdle()
    {
        yield return NsCoroutine.WaitForSeconds(1.0f);
        m_player.stateManager.ChangeState(GameObjectState.IDLE, null);
    }

    /// <summary>
    /// Resolves the hit the current NPC's attack manager held back until the timing was judged. The
    /// stored attacker is the NPC itself when the ids match, otherwise a lookup such as a
    /// projectile. The stored collision is cleared in every case where the NPC is alive, so it is
    /// never resolved twice.
    /// </summary>
    void ProcessDeferredCollision(bool isCancelCollide, bool isFailed)
    {
        if (m_currentNpc == null || m_currentNpc.IsDead())
        {
            return;
        }
        if (m_currentNpc.attackManager.IsExistLastCollision() && !isCancelCollide)
        {
            NsBaseObject attacker = null;
            if (m_currentNpc.gameID != m_currentNpc.attackManager.lastAttackerId)
            {
                attacker = NsSingletonManaged<NsClientObjectManager>.instance.FindGameObject(m_currentNpc.attackManager.lastAttackerId);
            }
            else
            {
                attacker = m_currentNpc;
            }
            NsBaseObject victim = NsSingletonManaged<NsClientObjectManager>.instance.FindGameObject(m_currentNpc.attackManager.lastVictimId);

            // NPC hits are applied only when isFailed is true. Projectile hits are applied on
            // either outcome, and isCancelCollide has already excluded them above.
            switch (attacker.gameObjectType)
            {
                case GameObjectType.NPC:
                    if (isFailed)
                    {
                        ((NsNPCObject)attacker).colliderManager.ProcessCollisionListener(m_currentNpc, victim);
                    }
                    break;
                case GameObjectType.Projectile:
                    ((NsProjectileObject)attacker).colliderManager.ProcessCollisionListener(m_currentNpc, victim);
                    break;
            }
        }

        m_currentNpc.attackManager.ResetLastCollision();
    }

    /// <summary>
    /// Attaches grayscale and motion blur to the scene camera in an off state; player death and
    /// critical successes turn them on.
    /// </summary>
    void AddPostEffect()
    {
        Camera cam = NsSingletonBehaviour<NsCameraManager>.instance.currCamera.unityCamera;
        NsSingletonManaged<NsPostEffectManager>.instance.AttachEffect(NsPostEffectType.GrayScale, cam, false);
        NsSingletonManaged<NsPostEffectManager>.instance.AttachEffect(NsPostEffectType.MotionBlur, cam, false);
    }

    /// <summary>
    /// Registers a timing window for the current NPC's attack. It skips if either side is dead or
    /// if the timing manager reports a too-early lock. Opportunity attacks are not pushed to the
    /// NPC's attack manager, so they do not count toward IsAllAttackProcessed.
    /// </summary>
    public void AddAttackTiming(float currentTime, float fromTime, float toTime, ActionAfterTiming action, bool isProjectile)
    {
        if (m_player.stateManager.GetCurrStateType() == GameObjectState.DEAD ||
            m_currentNpc.stateManager.GetCurrStateType() == GameObjectState.DEAD)
        {
            return;
        }
        if (m_timing.CheckTooEarly() == true)
		{
			return;
		}
        uint attackId = GenerateNpcAttackID();

        if (action != ActionAfterTiming.OpportunityAttack)
        {
            m_currentNpc.attackManager.PushAttack(attackId);
        }
        m_attackIdList.Add(attackId);
        // The first window added while none is pending becomes the one Update judges; later ones
        // wait in m_attackIdList.
        if (m_currentAttackId == uint.MaxValue)
        {
            SetNextTimingAttackId(attackId);
        }

        // Opportunity attacks and projectiles use a delayed window whose clock is the timing
        // entry's own m_currentTime, and the player glows. Other windows glow on the NPC and
        // follow its animation clock.
        bool isDelayedTiming = action == ActionAfterTiming.OpportunityAttack || isProjectile == true;
        NsTimeRangerPickerManager.NsTimingInfo timingInfo = m_timing.Add(m_currentNpc.gameID, attackId, fromTime, toTime, action, isProjectile, isDelayedTiming);
        if (isDelayedTiming)
        {
            m_colorLerpDelayCoroutine = NsCoroutine.RunCoroutine(CoroutineDelayColorLerp(m_player, fromTime, toTime, timingInfo), "ps");
        }
        else
        {
            m_colorLerpCoroutine = NsCoroutine.RunCoroutine(CoroutineColorLerpOverAnimationTime(m_currentNpc, fromTime, toTime), "ps");
        }

        // The blocked marker is cleared only when the timing manager holds no last result.
        if (m_timing.lastResultInfo == null)
        {
            m_uiScene.DisableBlocked();
        }
    }

    /// <summary>
    /// Glows the target while its animation moves from fromTime to toTime. Intensity is 5 × (1 −
    /// ratio): for 0.2 to 0.6 at time 0.4, ratio is 0.5 and intensity 2.5. The colour switches to
    /// the crazy colour within one average frame of the end, and the rim is restored once ratio
    /// reaches 1.
    /// </summary>
    IEnumerator<float> CoroutineColorLerpOverAnimationTime(NsCharacterObject target, float fromTime, float toTime)
    {
        m_uiScene.EnableTimingNotice(target);
        target.modelManager.EnableRimLighting();
        Color color = NsDefine.RimColorTiminig;
        while (true)
        {
            float ratio = (target.aniManager.GetTime() - fromTime) / (toTime - fromTime);
            if (toTime - target.aniManager.GetTime() <= NsSingletonBehaviour<NsMainScript>.instance.averageFrameTime)
            {
                color = NsDefine.RimColorCrazyTiming;
            }
            target.modelManager.SetRimLightingColor(color, 5.0f * (1.0f - ratio));
            if (ratio >= 1.0f)
            {
                target.modelManager.RestoreRimLighting(true, true);
                break;
            }
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Waits until the timing entry's own clock reaches delayTime, then turns on the glow and
    /// notice once. Here ratio is currentTime / playTime, not offset by the delay: with 0.3 and 1.0
    /// the glow starts at intensity 3.5 and fades to 0 at 1.0.
    /// </summary>
    IEnumerator<float> CoroutineDelayColorLerp(NsCharacterObject target, float delayTime, float playTime, NsTimeRangerPickerManager.NsTimingInfo timingInfo)
    {
        bool isEnableNotice = false;
        Color color = NsDefine.RimColorTiminig;
        while (true)
        {
            float currentTime = timingInfo.m_currentTime;
            if (delayTime <= currentTime)
            {
                if (isEnableNotice == false)
                {
                    isEnableNotice = true;
                    target.modelManager.EnableRimLighting();
                    m_uiScene.EnableTimingNotice(target);
                }
                float ratio = currentTime / playTime;
                if (playTime - currentTime <= NsSingletonBehaviour<NsMainScript>.instance.averageFrameTime)
                {
                    color = NsDefine.RimColorCrazyTiming;
                }
                target.modelManager.SetRimLightingColor(color, 5.0f * (1.0f - ratio));
                if (ratio >= 1.0f)
                {
                    target.modelManager.RestoreRimLighting(true, true);
                    break;
                }
            }
            yield return 0.0f;
        }
    }

    void SetNextTimingAttackId(uint attackID)
    {
        m_currentAttackId = attackID;
    }

    uint GenerateNpcAttackID()
    {
        return m_npcAttackOrderId++;
    }

    /// <summary>
    /// When the spawn manager moves to a new sequence, its first NPC becomes the current target and
    /// the player starts walking toward it. Other NPCs in the list are not made current here.
    /// </summary>
    public void OnChangedNpcSpawnSequence()
    {
        if (m_spawnManager.currentSequenceNpcList.Length > 0)
        {
            NsCharacterObject charobj = NsSingletonManaged<NsClientObjectManager>.instance.FindCharacterData(m_spawnManager.currentSequenceNpcList[0]);
            m_currentNpc = (NsNPCObject)charobj;
			m_approachNpcCoroutine = NsCoroutine.RunCoroutine(CoroutineApproachingNpc(), "ps");
        }
    }

    /// <summary>
    /// Waits for any player attack to finish and resumes walking, then polls each frame until the
    /// squared distance is within (attackRange + 1)². With attackRange 2 the player stops 3 units
    /// away, and goes idle unless an attack started meanwhile.
    /// </summary>
    IEnumerator<float> CoroutineApproachingNpc()
    {
        yield return NsCoroutine.WaitUntilDoneEx(CoroutinePlayerAdvanceAgain());
        float sqrMinDistance = m_currentNpc.property.attackRange + 1.0f;
        sqrMinDistance *= sqrMinDistance;
        float sqrDistance = 0.0f;
        do
        {
            yield return 0.0f;
            sqrDistance = (m_player.position - m_currentNpc.position).sqrMagnitude;
        } while (sqrDistance > sqrMinDistance);

        m_player.CancelDirMove();
        if (m_player.stateManager.GetCurrStateType() != GameObjectState.ATTACK)
        {
        m_player.stateManager.ChangeState(GameObjectState.IDLE, null);
        }
        m_approachNpcCoroutine = null;
    }

    /// <summary>
    /// An NPC entering its attack state re-enables timing judgement and clears the blocked marker.
    /// </summary>
    public void OnNpcEnterAttackState()
    {
        m_timing.Enable();
        m_uiScene.DisableBlocked();
    }

    /// <summary>
    /// Handles any character death. Pending timings are cleared first in every case, and in the
    /// basic tutorial nothing else happens. A player death starts the death sequence; an NPC death
    /// clears the current target and boss mode, scores the kill, may start fever, and moves the
    /// spawn sequence on unless fever is running.
    /// </summary>
    public void OnCharacterDead(NsCharacterObject charObject, bool isDeadBySystem)
    {
        RemoveAllTiming();
        m_uiScene.DisableBlocked();
        
        if (isBasicTutorial)
        {
            return;
        }
        
        if (charObject.isMycharacter)
        {
            NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.GameOver, 1);
            NsCoroutine.RunCoroutine(CoroutinePlayerDead(), "ps");
        }
        else
        {
            // Difficulty falls back to 1 when there is no current NPC, so boss bonuses never
            // multiply by zero.
            int difficulty = 1;
            if (null != m_currentNpc)
            {
                difficulty = m_currentNpc.property.difficulty;
            }
            NsCoroutine.KillCoroutine(m_approachNpcCoroutine);
            m_approachNpcCoroutine = null;
            m_currentNpc = null;
            ClearBossCommandMode();

            NsSingletonBehaviour<NsCameraManager>.instance.currCamera.SetDistanceSmooth(1.0f);
			
            // A boss kill adds StageClearScore × difficulty, plus BossCommandSuccessScore ×
            // difficulty unless the boss command failed. With difficulty 2 and both constants at
            // 100 that adds 400 at once.
            if (m_isCurrentBoss)
            {
                if (m_isFailedToBossCommand == false)
                {
                    m_lastBossCommandScore = NsSingletonManaged<NsPlayConstant>.instance.BossCommandSuccessScore * difficulty;
                }
                m_lastStageClearScore = NsSingletonManaged<NsPlayConstant>.instance.StageClearScore * difficulty;
                m_score.AddScoreSimple(m_lastBossCommandScore + m_lastStageClearScore);
                int score = m_score.score;
                m_uiScene.SetScore(score, score);
                CheckQuest(ContinuousQuestType.QuestScore, score);
            }

            bool isFeverMode = m_player.isFeverMode;
            bool isSatisfyFeverMode = false;
            // Only normal kills outside fever charge the fever gauge. When the gauge fills, fever
            // starts and isSatisfyFeverMode marks this kill as the trigger, so it does not also
            // get the fever kill score below.
            if (isFeverMode == false && m_isCurrentBoss == false)
            {
                m_score.AddFeverGaugePoint();
                m_uiScene.SetFeverProgress(m_score.feverGaugeRate);
                isFeverMode = m_score.IsSatisfyFeverMode();
                m_player.isFeverMode = isFeverMode;
                if (isFeverMode)
                {
                    SetFeverMode();
                    isSatisfyFeverMode = true;
                }
            }
            // Kills the player caused during fever add one combo and a fixed score with accuracy 1
            // and difficulty 1, and may restart the crazy combo timer. Money is granted for every
            // non-system death. A system death only records that fever had one.
            if (isDeadBySystem == false)
            {
                if (isFeverMode == true && isSatisfyFeverMode == false)
                {
                    m_score.AddNormalComboSimple();
                    int oldScore = m_score.score;
                    NsTuple<int, int> diffScore = m_score.AddScore(1.0f, 1.0f, false, true);
                    int newScore = m_score.score;
                    m_uiScene.SetScore(oldScore, newScore);
                    m_uiScene.SetSingleScore(diffScore.First, diffScore.Second, 0.0f);
                    int newCombo = m_score.combo;
                    m_uiScene.SetCombo(newCombo);
                    NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.Combo, newCombo);
                    CheckQuest(ContinuousQuestType.QuestCombo, newCombo);
                    CheckQuest(ContinuousQuestType.QuestScore, newScore);
                    if (m_score.CheckResetCrazyComboTime())
                    {
                        m_uiScene.SetRestartCrazyProgress();
                    }
                }

                float money = m_score.AddMoney(m_player.GetStatusValue(StatusType.MONEYADD_RATE), charObject.property.difficulty, m_isCurrentBoss);
                m_uiScene.EnableCoinAppear(charObject.position, money);
            }
            else
            {
                m_isExistSystemDeadInFever = true;
            }

            // During fever the spawn sequence is not advanced here; CoroutineFeverMode advances it
            // once fever ends.
            if (isFeverMode == false)
            {
                ProgressNextNpcSpawn();
            }
            CheckAccumProgressQuest(ContinuousQuestType.QuestKillMonsters);
        }
    }

    /// <summary>
    /// After 1 s, plays the NPC's taunt state once.
    /// </summary>
    IEnumerator<float> CoroutineNpcPlayTauntAnimation()
    {
        yield return NsCoroutine.WaitForSeconds(1.0f);
        NsTauntStateInfo info = new NsTauntStateInfo();
        info.isLoop = false;
        m_currentNpc.stateManager.ChangeState(GameObjectState.TAUNT, info);
    }

    /// <summary>
    /// Needs m_currentNpc to be set. It taunts if the NPC has an Angry animation, mutes the current
    /// BGM and fades to grayscale over 3 s. It then offers a continue: with none left the run ends,
    /// otherwise one continue is used.
    /// </summary>
    IEnumerator<float> CoroutinePlayerDead()
    {
        if (m_currentNpc.aniManager.IsExist(AnimationIndex.Angry))
        {
            NsCoroutine.RunCoroutine(CoroutineNpcPlayTauntAnimation(), "ps");
        }
        NsSingletonBehaviour<NsAudioManager>.instance.SetMute(NsAudioType.BGM,
            isCurrentBoss ? "Bgm/Obstacle_boss" : NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, true);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/PlayerDead", 1.0f);
        m_uiScene.SetEnableGamePlayUI(false);
        float lerpTime = 3.0f;
        NsGrayscaleEffect effect = (NsGrayscaleEffect)NsSingletonManaged<NsPostEffectManager>.instance.GetEffect(NsPostEffectType.GrayScale);
        effect.enabled = true;
        // Grayscale factor is 1 − remaining / 3, so 1.5 s left gives 0.5, rising to full grayscale
        // as the timer runs out.
        while (lerpTime > 0)
        {
            effect.SetLerpFactor(1.0f - (lerpTime / 3.0f));
            lerpTime -= Time.deltaTime;
            yield return 0.0f;
        }

        NsDecisionProcess.ClearCollideInfo();
        bool isAvailContinue = NsSingletonManaged<NsMyInfo>.instance.CheckContinue();
        m_uiScene.OnPlayerDead(isAvailContinue);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/DeadMenu", 1.0f);

        if (isAvailContinue == false)
        {
            OnGameOverEnd();
        }
        else
        {
            NsSingletonManaged<NsMyInfo>.instance.UseContinue();
        }
    }

    /// <summary>
    /// Advances the spawn sequence after an NPC leaves, then checks whether the new sequence is the
    /// boss.
    /// </summary>
    void ProgressNextNpcSpawn()
    {
        m_spawnManager.OnNpcDead();
        CheckBossAppear();
    }

    /// <summary>
    /// True when the timing manager has a current window.
    /// </summary>
    public bool IsExistTiming()
    {
        return (null == m_timing.GetCurrent()) ? false : true;
    }

    public bool IsAttackTimingEnabled(uint attackId)
    {
        return m_timing.IsTimingEnabledByAttackId(attackId);
    }

    public NsTimingResultScript GetLastTimingResult()
    {
        return m_lastResultScript;
    }

    /// <summary>
    /// Removes an id from the queue. If it was the current id, the oldest remaining id takes its
    /// place, or the sentinel when the queue is empty.
    /// </summary>
    void RemoveAttckId(uint attackId)
    {
        m_attackIdList.Remove(attackId);
        if (attackId == m_currentAttackId)
        {
            uint nextId = (0 < m_attackIdList.Count) ? m_attackIdList[0] : uint.MaxValue;
            SetNextTimingAttackId(nextId);
        }
    }

    /// <summary>
    /// Drops every window and queued id, resets the current id to the sentinel and removes the
    /// glow. It also resets the attack manager of every non-player character, which is cast to
    /// NsNPCObject.
    /// </summary>
    void RemoveAllTiming()
    {
        m_timing.RemoveAll();
        m_attackIdList.Clear();
        m_currentAttackId = uint.MaxValue;
        RemoveTimingEffect();
        for (int i = 0; i < NsSingletonManaged<NsClientObjectManager>.instance.characterList.Count; ++i)
        {
            NsCharacterObject charobj = NsSingletonManaged<NsClientObjectManager>.instance.characterList[i];
            if (charobj.isMycharacter == false)
            {
                ((NsNPCObject)charobj).attackManager.Reset();
            }
        }
    }

    /// <summary>
    /// Removes one window from both the id queue and the timing manager, then clears the glow and
    /// notice.
    /// </summary>
    public void RemoveTiming(uint attackId)
    {
        RemoveAttckId(attackId);
        m_timing.Remove(attackId);

        RemoveTimingEffect();
    }

    /// <summary>
    /// Stops the timing glow coroutines and restores rim lighting on the player and the current
    /// NPC. During fever it returns at once and leaves the visuals alone.
    /// </summary>
    void RemoveTimingEffect()
    {
        if (m_player.isFeverMode)
        {
            return;
        }
        m_uiScene.DisableTimingNotice();
        NsCoroutine.KillCoroutine(m_colorLerpDelayCoroutine);
        NsCoroutine.KillCoroutine(m_colorLerpCoroutine);
        m_player.modelManager.RestoreRimLighting(true, true);
        
        m_colorLerpDelayCoroutine = null;
        m_colorLerpCoroutine = null;

        if (null == m_currentNpc)
        {
            m_currentNpc = null;
        }
        if (null != m_currentNpc)
        {
            m_currentNpc.modelManager.RestoreRimLighting(true, true);
        }
    }

    /// <summary>
    /// Reports the run to PlayFab. Statistics are read first, and each one keeps the higher of the
    /// server value and the local value, so a best is never lowered. The local money total is added
    /// to the "GM" virtual currency, and the returned balance becomes the local money.
    /// </summary>
    void SaveCurrentScore()
    {
        // update statistics
        NsSingletonBehaviour<NsPlayfabManager>.instance.RequestUserStatistics((GetPlayerStatisticsResult result) =>
        {
            bool isUpdate = false;
            NsTuple<string, int>[] updates = new NsTuple<string, int>[NsPlayfabDefine.StatisticsNames.Length];

            // create new
            if (null == result.Statistics || 0 == result.Statistics.Count)
            {
                isUpdate = true;
                for (int i = 0; i < updates.Length; i++)
                {
                    int currentValue = m_score.GetValueByString(NsPlayfabDefine.StatisticsNames[i]);
                    updates[i] = new NsTuple<string, int>(NsPlayfabDefine.StatisticsNames[i], currentValue);
                }
            }
            else
            {
                for (int i = 0; i < updates.Length; i++)
                {
                    string statName = NsPlayfabDefine.StatisticsNames[i];
                    int currentValue = m_score.GetValueByString(statName);
                    // A statistic missing on the server or beaten locally forces an update. The
                    // full array is still sent, with the server value kept where it was higher.
                    StatisticValue sv = result.Statistics.Find((StatisticValue stat) => { return stat.StatisticName == statName; });
                    if (null == sv)
                    {
                        isUpdate = true;
                    }
                    else if (currentValue > sv.Value)
                    {
                        isUpdate = true;
                    }
                    else
                    {
                        currentValue = sv.Value;
                    }
                    updates[i] = new NsTuple<string, int>(statName, currentValue);
                }
            }
            if (isUpdate)
            {
                NsSingletonBehaviour<NsPlayfabManager>.instance.RequestUpdateUserStatistics(updates);
            }
        });

        // update money
        {
            // Mathf.RoundToInt rounds halves to the even integer, so 12.5 money is reported as 12
            // and 13.5 as 14.
            int totalMoney = Mathf.RoundToInt(m_score.money);
            NsSingletonBehaviour<NsPlayfabManager>.instance.RequestAddVirtualCurrency("GM", totalMoney, (ModifyUserVirtualCurrencyResult newresult) =>
                {
                    NsSingletonManaged<NsMyInfo>.instance.money = newresult.Balance;
                });
        }
    }

    /// <summary>
    /// Ends the run: scores are saved, then the result screen and the move to the rank scene follow
    /// in order.
    /// </summary>
    public void OnGameOverEnd()
    {
        SaveCurrentScore();
        NsCoroutine.RunCoroutine(CoroutineProcessGameOverResult(), "ps");
    }

    /// <summary>
    /// Uses unscaled waits so the result screen still shows when time scale has been changed: 1 s
    /// before the results, then 3 s before loading the rank scene.
    /// </summary>
    IEnumerator<float> CoroutineProcessGameOverResult()
    {
        yield return NsCoroutine.WaitForSecondsUnscaled(1.0f);
        m_uiScene.EnableScoreResult(m_score.score, m_score.maxCombo, m_score.maxCrazyCombo, Mathf.RoundToInt(m_score.money), 0, 0);
        yield return NsCoroutine.WaitForSecondsUnscaled(3.0f);
        NsSingletonManaged<NsLoadingManager>.instance.ReserveSceneLoad(SceneType.RankScene);
    }

    /// <summary>
    /// Called by the spawn manager at stage end. The stage number compared against BestClearedStage
    /// is currentStage + 1: with currentStage 2 and a stored best of 2, the best becomes 3 and is
    /// sent as gameStatus. The result screen and the player walking on start together.
    /// </summary>
    public void OnStageClear()
    {
        int oldStage = NsSingletonManaged<NsMyInfo>.instance.currentStage + 1;
        NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.StageClear, (NsSingletonManaged<NsMyInfo>.instance.currentStage + 1));
        int clearedStage = NsSingletonManaged<NsMyInfo>.instance.GetGameStatus(GameStatusType.BestClearedStage);
        if (clearedStage < oldStage)
        {
            NsSingletonManaged<NsMyInfo>.instance.SetGameStatus(GameStatusType.BestClearedStage, oldStage);
            NsSingletonBehaviour<NsPlayfabManager>.instance.SendUserData("gameStatus",
                NsStringUtil.FromArray(NsSingletonManaged<NsMyInfo>.instance.gameStatus));
        }
        NsCoroutine.RunCoroutine(CoroutineProcessStageResult(), "ps");
        NsCoroutine.RunCoroutine(CoroutinePlayerAdvanceAgain(), "ps");
    }

    /// <summary>
    /// Stage-end timeline in scaled time: 2 s, fireworks, 1 s, result panel for 4 s, then the
    /// run-off with stage-end music and a 4 s screen transition. Next the stage is advanced and
    /// current HP stored so the next stage keeps it. When no map script exists for the next stage,
    /// the all-clear screen is shown instead.
    /// </summary>
    IEnumerator<float> CoroutineProcessStageResult()
    {
        yield return NsCoroutine.WaitForSeconds(2.0f);

        m_cameraStageCompleteEffect.SetActive(true);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/StageClear", 1.0f);
        yield return NsCoroutine.WaitForSeconds(1.0f);
        
        m_uiScene.EnableStageClearResult(m_score.score, m_score.maxCombo, m_score.maxCrazyCombo, Mathf.RoundToInt(m_score.money), m_lastBossCommandScore, m_lastStageClearScore);
        yield return NsCoroutine.WaitForSeconds(4.0f);

        m_uiScene.DisableStageResult();
        m_uiScene.SetEnableGamePlayUI(false);
        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.SetCameraControllType(CameraControllType.SceneView);
        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.DisableDistanceSmooth();
        SetPlayerFastMove();
        NsSingletonBehaviour<NsAudioManager>.instance.Stop(NsAudioType.BGM, NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, true);
        NsSingletonBehaviour<NsAudioManager>.instance.Stop(NsAudioType.SFX, "Sound/StageClear", true);
        NsSingletonBehaviour<NsAudioManager>.instance.PlayBGM("Bgm/Everythings_Nice_Sting_stageend", true, false);
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetHorizonScreenInEffect();
        yield return NsCoroutine.WaitForSeconds(4.0f);

        NsSingletonManaged<NsMyInfo>.instance.AdvanceStage();
        NsSingletonManaged<NsMyInfo>.instance.hp = m_player.GetStatusValue(StatusType.HP);
        int nextStage = NsSingletonManaged<NsMyInfo>.instance.currentStage;
        NsMapScript mapScript = NsSingletonManaged<NsScriptManager>.instance.GetMapScriptByID((uint)nextStage);
        if (mapScript != null)
        {
            NsSingletonManaged<NsLoadingManager>.instance.LoadPlayStage(nextStage);
        }
        else
        {
            SaveCurrentScore();
            m_uiScene.ShowAllClearScreen(delegate()
            {
                NsSingletonManaged<NsLoadingManager>.instance.ReserveSceneLoad(SceneType.RankScene);
            });
            NsSingletonManaged<NsMyInfo>.instance.SetGameStatus(GameStatusType.IsAllCleared, 1);
            NsSingletonBehaviour<NsPlayfabManager>.instance.SendUserData("gameStatus",
                NsStringUtil.FromArray(NsSingletonManaged<NsMyInfo>.instance.gameStatus));
        }
        
    }

    /// <summary>
    /// Finishes on the first frame the player is not attacking; other coroutines wait on it through
    /// WaitUntilDoneEx.
    /// </summary>
    IEnumerator<float> CoroutineWaitForPlayerAttackEnd()
    {
        while (m_player.IsAttack())
        {
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Resumes walking only after any running attack animation has ended, so an attack is not cut
    /// short by the move state.
    /// </summary>
    IEnumerator<float> CoroutinePlayerAdvanceAgain()
    {
        yield return NsCoroutine.WaitUntilDoneEx(CoroutineWaitForPlayerAttackEnd());
        SetPlayerNormalMove();
    }

    /// <summary>
    /// Called after each spawn advance; a boss sequence sets m_isCurrentBoss, starts the alarm and
    /// lets the player walk on.
    /// </summary>
    void CheckBossAppear()
    {
        m_isCurrentBoss = m_spawnManager.IsBossSequence();
        if (m_isCurrentBoss)
        {
            NsCoroutine.RunCoroutine(CoroutineBossAlram(), "ps");
			NsCoroutine.RunCoroutine(CoroutinePlayerAdvanceAgain(), "ps");
        }
    }

    /// <summary>
    /// Mutes the map BGM, blinks the screen, and waits the boss-appear sound's own length in
    /// unscaled time before starting the boss BGM.
    /// </summary>
    IEnumerator<float> CoroutineBossAlram()
    {
        NsSingletonBehaviour<NsAudioManager>.instance.SetMute(NsAudioType.BGM,
            NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, true);
        yield return NsCoroutine.WaitForSecondsUnscaled(1.0f);
        m_uiScene.EnableFullscreenTextureBlink(NsDefine.BossAppearTextureColor, 1.0f, 2);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/BossAppear", 1.0f);
        float alramTime = NsSingletonBehaviour<NsAudioManager>.instance.GetLength(NsAudioType.SFX, "Sound/BossAppear");
        yield return NsCoroutine.WaitForSecondsUnscaled(alramTime);
        NsSingletonBehaviour<NsAudioManager>.instance.PlayBGM("Bgm/Obstacle_boss", true, true);
    }

    /// <summary>
    /// At the FeverMode tutorial step, the fever panel is shown first and the real fever starts
    /// from OnClosedTutorialInfoUI.
    /// </summary>
    void SetFeverMode()
    {
        if (m_tutorialStep == TutorialStep.FeverMode)
        {
            NsCoroutine.RunCoroutine(CoroutineFeverModeTutorial(), "ps");
        }
        else
        {
            BeginFeverMode();
        }
    }

    IEnumerator<float> CoroutineFeverModeTutorial()
    {
        yield return NsCoroutine.WaitForSecondsUnscaled(0.5f);
        ShowTutorialPanelAndTimeStop(TutorialUIPage.Page4_Fever);
    }

    /// <summary>
    /// Starts fever for the player's FEVERTIME status in seconds. It resets the system-death flag
    /// for this fever and reports the fever count and whether a crazy combo was running.
    /// </summary>
    void BeginFeverMode()
    {
        m_isExistSystemDeadInFever = false;
        float feverTime = m_player.GetStatusValue(StatusType.FEVERTIME);
        NsCoroutine.RunCoroutine(CoroutineFeverMode(feverTime), "ps");
        NsSingletonManaged<NsGpgAchievementChecker>.instance.Check(GpgAchievementType.FeverMode, 1);
        CheckQuest(ContinuousQuestType.QuestNumFeverInStage, ++m_numFeverInStage);
        CheckQuest(ContinuousQuestType.QuestFeverWithCrazy, (m_score.crazyCombo > 0 ? 1 : 0));
    }

    /// <summary>
    /// Only counts when the active quest has this type and is not yet complete. The counter in
    /// NsMyInfo is incremented before the check, so it persists across scenes.
    /// </summary>
    void CheckAccumProgressQuest(ContinuousQuestType type)
    {
        if (NsSingletonManaged<NsContinuousQuestManager>.instance.currentQuestInfo.type != type ||
            NsSingletonManaged<NsContinuousQuestManager>.instance.isCurrentCompleted)
        {
            return;
        }
        if (NsSingletonManaged<NsContinuousQuestManager>.instance.Check(type,
            ++NsSingletonManaged<NsMyInfo>.instance.numQuestAccumProgress))
        {
            m_uiScene.ShowQuestInfo(false);
        }
    }

    /// <summary>
    /// Passes an absolute progress value instead of a counter; the quest panel is shown whenever
    /// the check reports completion.
    /// </summary>
    void CheckQuest(ContinuousQuestType type, int numProgress)
    {
        if (NsSingletonManaged<NsContinuousQuestManager>.instance.isCurrentCompleted)
        {
            return;
        }
        if (NsSingletonManaged<NsContinuousQuestManager>.instance.Check(type, numProgress))
        {
            m_uiScene.ShowQuestInfo(false);
        }
    }

    /// <summary>
    /// Fades every renderer of the camera fever effect, with originalAlpha read from the renderers.
    /// The fade runs over 1 s of scaled time, since Mathf.Lerp clamps t at 1. On fade-out, reaching
    /// zero puts the original alpha back and hides the object, so the next fade-in starts from the
    /// original values.
    /// </summary>
    IEnumerator<float> CoroutineCameraFeverEffectAlpha(bool isFadeIn)
    {
        if (isFadeIn)
        {
            m_cameraFeverEffect.SetActive(true);
        }
        Renderer[] render = m_cameraFeverEffect.GetComponentsInChildren<Renderer>();
        float originalAlpha = 0.0f;
        for (int i = 0; i < render.Length; i++)
        {
            Color color = render[i].material.color;
            originalAlpha = color.a;
            if (isFadeIn)
            {
                color.a = 0.0f;
            }
        }

        float fromAlpha = isFadeIn ? 0.0f : originalAlpha;
        float toAlpha = isFadeIn ? originalAlpha : 0.0f;
        const float lerpTime = 1.0f;
        float currentTime = 0.0f;
        float currentAlpha = 0.0f;
        while (true)
        {
            currentTime += Time.deltaTime;
            currentAlpha = Mathf.Lerp(fromAlpha, toAlpha, currentTime / lerpTime);
            bool isEnd = false;
            for (int i = 0; i < render.Length; i++)
            {
                Color color = render[i].material.color;
                color.a = currentAlpha;
                if (color.a >= originalAlpha)
                {
                    isEnd = true;
                }
                else if (color.a <= 0.0f)
                {
                    isEnd = true;
                    color.a = originalAlpha;
                }
                render[i].material.color = color;
            }
            if (isEnd)
            {
                if (isFadeIn == false)
                {
                    m_cameraFeverEffect.SetActive(false);
                }
                break;
            }
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Fever timeline: music and UI start at once. The player waits for any attack to end, runs,
    /// and after 0.5 s gets the fever effects and flag while the spawn manager switches to fever
    /// spawns. After the fever time and a 3.5 s grace period, fever NPCs still alive are made
    /// system-dead and normal play resumes.
    /// </summary>
    IEnumerator<float> CoroutineFeverMode(float time)
    {
        NsLog.Log("================== begin FEVER mode =============");
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/FeverIntro", 1.0f);
        NsSingletonBehaviour<NsAudioManager>.instance.PlayBGM("Bgm/Give_fever", true, true);
        NsSingletonBehaviour<NsAudioManager>.instance.SetTime(NsAudioType.BGM, "Bgm/Give_fever", 9);
        NsSingletonBehaviour<NsAudioManager>.instance.SetMute(NsAudioType.BGM, NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, true);
        m_uiScene.SetFeverBegin();
        m_lastFeverSkill = SkillSlot.Skill2;
        while (m_player.IsAttack())
        {
            yield return 0.0f;
        }

        SetPlayerFastMove();
        yield return NsCoroutine.WaitForSeconds(0.5f);
        NsCoroutine.RunCoroutine(CoroutineCameraFeverEffectAlpha(true), "ps");
        // The two effect ids launched here are removed with the same ids when fever ends.
        NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(14, m_player);
        NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(15, m_player);
        m_player.isFeverMode = true;
        m_spawnManager.BeginFeverMode();

        yield return NsCoroutine.WaitForSeconds(time);

        m_spawnManager.EndFeverMode();

        yield return NsCoroutine.WaitForSeconds(3.5f);
        for (int i = 0; i < NsSingletonManaged<NsClientObjectManager>.instance.characterList.Count; ++i)
        {
            NsCharacterObject charobj = NsSingletonManaged<NsClientObjectManager>.instance.characterList[i];
            if (charobj.gameObjectType == GameObjectType.NPC &&
                charobj.isFeverMode &&
                charobj.IsDead() == false)
            {
                ((NsNPCObject)charobj).SetSystemDead();
            }
        }

        m_player.isFeverMode = false;

        ProgressNextNpcSpawn();
        SetPlayerNormalMove();
        m_score.ClearFeverScore();
        m_uiScene.SetFeverEnd();
        NsCoroutine.RunCoroutine(CoroutineCameraFeverEffectAlpha(false), "ps");
        NsSingletonBehaviour<NsEffectManager>.instance.RemoveEffectSmooth(14, m_player.gameID);
        NsSingletonBehaviour<NsEffectManager>.instance.RemoveEffectSmooth(15, m_player.gameID);
        NsSingletonBehaviour<NsAudioManager>.instance.Stop(NsAudioType.BGM, "Bgm/Give_fever", true);
        NsSingletonBehaviour<NsAudioManager>.instance.SetMute(NsAudioType.BGM, NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, false);
        // The quest passes only when no NPC died by system since BeginFeverMode.
        CheckQuest(ContinuousQuestType.QuestAllKillInFever, m_isExistSystemDeadInFever ? 0 : 1);
    }

    /// <summary>
    /// Walks the player along its current view direction in the walk animation.
    /// </summary>
    public void SetPlayerNormalMove()
    {
        if (m_player.isFeverMode)
        {
            m_player.isFeverMode = true;
        }
        m_player.SetTargetDirMove(m_player.viewDir, false);
        m_player.stateManager.ChangeState(GameObjectState.MOVE, new NsMoveStateInfo(NsMoveStateInfo.AnimationType.Walk));
    }

    /// <summary>
    /// Runs the player along its view direction; the run animation follows the Skill2/Skill3
    /// alternation of m_lastFeverSkill.
    /// </summary>
    public void SetPlayerFastMove()
    {
        m_player.SetTargetDirMove(m_player.viewDir, true);
        m_player.stateManager.ChangeState(GameObjectState.MOVE, new NsMoveStateInfo(
            m_lastFeverSkill == SkillSlot.Skill2 ? NsMoveStateInfo.AnimationType.Run2 : NsMoveStateInfo.AnimationType.Run));
    }

    /// <summary>
    /// Applies the upgrade levels saved in NsMyInfo to the player's status values, using 0 where a
    /// level has no entry. The money upgrade is stored as a percentage, so 15 becomes a rate of
    /// 0.15.
    /// </summary>
    void InitializePlayerStatus()
    {
        NsPlayerStatusScript script = NsSingletonManaged<NsScriptManager>.instance.LoadStatusScript();
        int[] stLevels = NsSingletonManaged<NsMyInfo>.instance.statusLevels;
        NsUpgradableStatus upst = null;
        upst = script.GetEvasion(stLevels[(int)StatusUpgradeType.Evade]);
        m_player.ChangeStatus(StatusType.EVADE_RATE, upst == null ? 0.0f : upst.status, float.MaxValue, 0.0f, false);
        upst = script.GetOpportunityAttack(stLevels[(int)StatusUpgradeType.OpportunityAttack]);
        m_player.ChangeStatus(StatusType.OPPORTUNITYATTACK_RATE, upst == null ? 0.0f : upst.status, float.MaxValue, 0.0f, false);
        upst = script.GetMoney(stLevels[(int)StatusUpgradeType.Money]);
        m_player.ChangeStatus(StatusType.MONEYADD_RATE, (upst == null ? 0.0f : (upst.status * 0.01f)), float.MaxValue, 0.0f, false);
        upst = script.GetFeverTime(stLevels[(int)StatusUpgradeType.FeverTime]);
        m_player.ChangeStatus(StatusType.FEVERTIME, upst == null ? 0.0f : upst.status, float.MaxValue, 0.0f, false);
        upst = script.GetCrazyComboTime(stLevels[(int)StatusUpgradeType.CrazyComboTime]);
        m_player.ChangeStatus(StatusType.CRAZYCOMBO_TIME, upst == null ? 0.0f : upst.status, float.MaxValue, 0.0f, false);
        // Max and current HP become base HP plus the HP upgrade. After the first entrance, current
        // HP is then lowered to the value stored at the last stage clear: max 120 with 80 stored
        // adds −40, leaving 80.
        upst = script.GetHp(stLevels[(int)StatusUpgradeType.Hp]);
        float oldHp = m_player.GetStatusValue(StatusType.HP) + (upst == null ? 0.0f : upst.status);
        m_player.ChangeStatus(StatusType.HP, oldHp, oldHp, 0.0f, false);
        // Check first play
        if (NsSingletonManaged<NsMyInfo>.instance.isFirstEnrancePlay)
        {
            NsSingletonManaged<NsMyInfo>.instance.isFirstEnrancePlay = false;
        }
        else
        {
            // Retain old hp
            m_player.AddStatusValue(StatusType.HP, -(m_player.GetStatusValue(StatusType.HP) - NsSingletonManaged<NsMyInfo>.instance.hp));
        }
    }

    /// <summary>
    /// The damage value is passed straight to AddHP; only the player's changes refresh the HP bar.
    /// </summary>
    public void OnCharacterDamaged(NsCharacterObject target, float damage)
    {
        target.AddHP(damage);
        if (target.isMycharacter)
        {
            m_uiScene.SetCurrentHP((uint)m_player.GetStatusValue(StatusType.HP), false);
        }
    }

    /// <summary>
    /// Only player HP changes refresh the bar, and the flag passed marks whether HP went up.
    /// </summary>
    public void OnCharacterStatusChanged(NsCharacterObject target, StatusType type, float value)
    {
        if (!target.isMycharacter)
        {
            return;
        }
        switch (type)
        {
            case StatusType.HP:
                m_uiScene.SetCurrentHP((uint)m_player.GetStatusValue(StatusType.HP), value > 0.0f);
                break;
            case StatusType.EVADE_RATE:
                break;
        }
    }

    /// <summary>
    /// Only the player can evade here. EVADE_RATE is a percentage compared against a random float
    /// from 0 to 100, so a rate of 25 evades about one hit in four.
    /// </summary>
    public bool CheckPlayerEvade(NsCharacterObject victim)
    {
        if (victim.isMycharacter == false)
        {
            return false;
        }
        else if (victim.GetStatusValue(StatusType.EVADE_RATE) >= Random.Range(0.0f, 100.0f))
        {
            victim.stateManager.ChangeState(GameObjectState.EVADE, null);
            m_uiScene.EnableEvadeEffect(0.3f, victim.position);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rolls OPPORTUNITYATTACK_RATE as a percentage, except in boss command mode and the basic
    /// tutorial. On success the NPC's AI is paused and a fixed opportunity window from 0.3 to 1.0
    /// is added. The current NPC's attack count is set to 1.
    /// </summary>
    public void CheckPlayerOpportunityAttack(NsNPCObject npc)
    {
        if (isBossCommandMode || isBasicTutorial)
        {
            return;
        }
        if (m_player.GetStatusValue(StatusType.OPPORTUNITYATTACK_RATE) >= Random.Range(0.0f, 100.0f))
        {
            m_uiScene.EnableOpportunityAttackEffect(1.0f, m_player.position);
            npc.SetEnableAi(false);
            m_timing.Enable();
            AddAttackTiming(0.0f, 0.3f, 1.0f, ActionAfterTiming.OpportunityAttack, false);
            m_currentNpc.attackManager.SetNumThisTimeAttack(1);
        }
    }

    /// <summary>
    /// Dashes toward the NPC and attacks halfway through the approach time at 1.25× animation
    /// speed. After the attack, the NPC's AI is restored only when it is alive, boss command mode
    /// is off and no other opportunity window is still pending.
    /// </summary>
    IEnumerator<float> CoroutineOpportunityAttack(NsNPCObject targetNpc, bool isCrazy)
    {
        float apporachTime = SetPlayerFastApproachToNpc();
        m_player.aniManager.SetAnimation(AnimationIndex.Dash, false);
        yield return NsCoroutine.WaitForSecondsUnscaled(apporachTime * 0.5f);
        SetPlayerAttackState(SkillSlot.Attack, isCrazy);
        m_player.aniManager.SetAnimationSpeed(1.25f);
        yield return NsCoroutine.WaitUntilDoneEx(CoroutineWaitForPlayerAttackEnd());

        bool isThereAnotherSS = false;
        for (int i = 0; i < m_timing.enabledTimings.Count; ++i)
        {
            if (m_timing.enabledTimings[i].m_action == ActionAfterTiming.OpportunityAttack)
            {
                isThereAnotherSS = true;
                break;
            }
        }
        if (null != targetNpc && targetNpc.IsDead() == false && !isBossCommandMode && !isThereAnotherSS)
        {
            targetNpc.SetEnableAi(true);
        }
    }

    /// <summary>
    /// In fever the alternating fever skill is used. Otherwise a random 0 to 2 picks the slot and
    /// voice, with 0 giving Attack and 1 giving Skill0, and a crazy hit always uses the crazy
    /// voice.
    /// </summary>
    void SetPlayerAttackState(SkillSlot skillslot2, bool isCrazy)
    {
        SkillSlot slot = SkillSlot.Attack;
        if (m_player.isFeverMode)
        {
            slot = m_lastFeverSkill;
        }
        else
        {
            string whichVoice = string.Empty;
            int choice = Random.Range(0, 3);
            switch (choice)
            {
                case 0: slot = SkillSlot.Attack; whichVoice = "Sound/hero_voice_attack1"; break;
                case 1: slot = SkillSlot.Skill0; whichVoice = "Sound/hero_voice_attack2"; break;
            }
            if (isCrazy)
            {
                whichVoice = "Sound/hero_voice_attackcrazy2";
            }
            NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX(whichVoice, 1.0f);            
        }

        NsAttackStateInfo info = new NsAttackStateInfo();
        info.slotIndex = slot;
        info.skillID = -1;
        m_player.stateManager.ChangeState(GameObjectState.ATTACK, info);
        m_player.skillManager.CheckNextCombo();
        // Flips between Skill2 and Skill3 after every attack, fever or not.
        m_lastFeverSkill = (m_lastFeverSkill == SkillSlot.Skill2 ? SkillSlot.Skill3 : SkillSlot.Skill2);
    }

    /// <summary>
    /// Uses the equipped skill. It is refused when the slot is missing, when both the slot and the
    /// global cooldown are still running, or with an error while the player is attacking. Skills
    /// with a start animation go through the attack state; others are used directly. Both cooldowns
    /// are then restarted.
    /// </summary>
    public void OnUsePlayerSkill()
    {
        NsGameSaveData.NsDetail saveData = NsSingletonManaged<NsGameSaveData>.instance.LoadSaveData();
        NsSkillSetScript skillSetScript = NsSingletonManaged<NsScriptManager>.instance.GetSkillSetScript(m_player.skillManager.currSkillSetIndex);
        NsSkillSlot skillslotscript = m_player.skillManager.GetSkillSlot(skillSetScript.FindSlot(saveData.equippedSkill));
        if (null == skillslotscript)
        {
            return;
        }
        if (0.0f < skillslotscript.coolRemainTime && 0.0f < NsSingletonManaged<NsMyInfo>.instance.GetLeftSkillCooltime())
        {
            return;
        }
        if (m_player.IsAttack())
        {
            m_uiScene.ShowErrorSkillUse();
            return;
        }
        if (skillslotscript.script.aniIndexStart != AnimationIndex.None)
        {
            NsAttackStateInfo info = new NsAttackStateInfo();
            info.slotIndex = skillslotscript.slotIndex;
            info.skillID = -1;
            m_player.stateManager.ChangeState(GameObjectState.ATTACK, info);
            m_player.skillManager.CheckNextCombo();
            NsCoroutine.RunCoroutine(CoroutineAfterSkillUse(), "ps");
        }
        else
        {
            m_player.skillManager.UseSkill(skillslotscript.slotIndex);
        }
        NsSingletonManaged<NsMyInfo>.instance.SetSkillCooltime(skillslotscript.coolTime);
        m_uiScene.SetSkillCooltime(skillslotscript.coolTime, skillslotscript.coolTime);
    }

    /// <summary>
    /// After the skill's attack ends, the player moves on only if it was approaching an NPC or has
    /// no target, running in fever and walking otherwise.
    /// </summary>
    IEnumerator<float> CoroutineAfterSkillUse()
    {
        yield return NsCoroutine.WaitUntilDoneEx(CoroutineWaitForPlayerAttackEnd());
        if (m_approachNpcCoroutine != null || null == m_currentNpc)
        {
            if (m_player.isFeverMode)
            {
                SetPlayerFastMove();
            }
            else
            {
                SetPlayerNormalMove();
            }
        }
    }

    public void SetNpcBreakAttack(NsCharacterObject npc)
    {
        m_uiScene.EnableBreakAttackEffect(0.3f, npc.position);
    }

    /// <summary>
    /// Affects living non-player characters only; Attack successes use it to freeze NPCs during the
    /// counter.
    /// </summary>
    public void SetEnableAllNpcMotion(bool isEnable)
    {
        for (int i = 0; i < NsSingletonManaged<NsClientObjectManager>.instance.characterList.Count; ++i)
        {
            NsCharacterObject charobj = NsSingletonManaged<NsClientObjectManager>.instance.characterList[i];
            if (charobj.isMycharacter == false && charobj.IsDead() == false)
            {
                charobj.SetEnableAllMotion(isEnable);
            }
        }
    }

    /// <summary>
    /// Same filter as above, with each match cast to NsNPCObject before toggling its AI.
    /// </summary>
    public void SetEnableSpawnedNpcAI(bool isEnable)
    {
        for (int i = 0; i < NsSingletonManaged<NsClientObjectManager>.instance.characterList.Count; ++i)
        {
            NsCharacterObject charobj = NsSingletonManaged<NsClientObjectManager>.instance.characterList[i];
            if (charobj.isMycharacter == false && charobj.IsDead() == false)
            {
                ((NsNPCObject)charobj).SetEnableAi(isEnable);
            }
        }
    }

    /// <summary>
    /// At the BossCommand tutorial step the boss panel is shown first and the mode begins when it
    /// closes.
    /// </summary>
    public void SetBossCommandMode()
    {
        if (m_currentStageBossCmdScript == null)
        {
            return;
        }

        if (m_tutorialStep == TutorialStep.BossCommand)
        {
            NsCoroutine.RunCoroutine(CoroutineBossCommandTutorial(), "ps");
        }
        else
        {
            BeginBossCommmandMode();
        }
    }

    IEnumerator<float> CoroutineBossCommandTutorial()
    {
        yield return NsCoroutine.WaitForSecondsUnscaled(0.5f);
        ShowTutorialPanelAndTimeStop(TutorialUIPage.Page5_Boss);
    }

    /// <summary>
    /// Enters phase 1, resets judging to the first window and freezes NPC AI. Pending timings are
    /// cleared and time is slowed to 0.1 until ForceStop. The intro coroutine then moves on to
    /// input.
    /// </summary>
    void BeginBossCommmandMode()
    {
        ProgressBossCommandMode();
        m_currentBossJudgeIndex = 0;
        SetEnableSpawnedNpcAI(false);
        RemoveAllTiming();
        NsSingletonBehaviour<NsTimeScaleManager>.instance.Play(0.1f, float.MaxValue);
        NsDecisionProcess.ClearCollideInfo();
        NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(33, m_player);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/HeroBossCommandKi", 1.0f);
        NsCoroutine.RunCoroutine(CoroutineBossCommandIntro(), "ps");
    }

    /// <summary>
    /// Intro and command bar each take 1 s of unscaled time, since game time is slowed. The mode
    /// then enters phase 2, where Update starts taking taps, and the time-over watcher begins.
    /// </summary>
    IEnumerator<float> CoroutineBossCommandIntro()
    {
        float introTime = 1.0f;
        m_uiScene.EnableBossCommandIntro(introTime);
        yield return NsCoroutine.WaitForSecondsUnscaled(introTime);
        m_uiScene.EnableBossCommandBar(m_currentStageBossCmdScript, introTime);
        yield return NsCoroutine.WaitForSecondsUnscaled(introTime);
        ProgressBossCommandMode();

        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.DisableDistanceSmooth();
        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.EnableBossCommandModeCamera();
        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.EnableSlowRotationEffect();
        m_uiScene.EnableBossCommandMode(m_currentStageBossCmdScript);
        NsCoroutine.RunCoroutine(CoroutineCheckBossCommandTimeOver(), "ps");
    }

    void ProgressBossCommandMode()
    {
        ++m_bossCommandMode;
    }

    /// <summary>
    /// Judges a tap against the UI's boss command clock, with both ends of the window inclusive.
    /// With windows (1.0–1.4) and (2.0–2.3), a tap at 1.2 passes the first and one at 1.8 fails the
    /// run. Passing the last window starts the success sequence.
    /// </summary>
    void CheckBossCommand()
    {
        float time = m_uiScene.GetCurrentBossCommandTime();
        NsBossCommandScript.NsTimeSet timeInfo = m_currentStageBossCmdScript.timesInfo[m_currentBossJudgeIndex];
        if (time >= timeInfo.beginTime && time <= timeInfo.endTime)
        {
            m_uiScene.SetBossCommandJudge(m_currentBossJudgeIndex++, true);
            NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/HeroBossCommandSuccess", 1.0f);
            if (m_currentBossJudgeIndex >= m_currentStageBossCmdScript.timesInfo.Count)
            {
                NsCoroutine.RunCoroutine(CoroutineSuccessBossCommand(), "ps");
            }
        }
        else
        {
            NsCoroutine.RunCoroutine(CoroutineFailedBossCommand(), "ps");
        }
    }

    /// <summary>
    /// Keeps its own unscaled clock, paused with the UI, and fails the command once it passes the
    /// end of the window still waiting. It stops when every window is judged or the script's
    /// playTime has passed.
    /// </summary>
    IEnumerator<float> CoroutineCheckBossCommandTimeOver()
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < m_currentStageBossCmdScript.playTime)
        {
            if (m_currentBossJudgeIndex >= m_currentStageBossCmdScript.timesInfo.Count)
            {
                break;
            }
            if (m_uiScene.isPause == false)
            {
                elapsedTime += Time.unscaledDeltaTime;
                NsBossCommandScript.NsTimeSet timeInfo = m_currentStageBossCmdScript.timesInfo[m_currentBossJudgeIndex];
                if (elapsedTime >= timeInfo.endTime)
                {
                    NsCoroutine.RunCoroutine(CoroutineFailedBossCommand(), "ps");
                    yield break;
                }
            }
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Failure marks the boss command failed, restores time scale, leaves boss mode and breaks the
    /// combo. NPC AI returns after 1 s.
    /// </summary>
    IEnumerator<float> CoroutineFailedBossCommand()
    {
        m_isFailedToBossCommand = true;
        NsSingletonBehaviour<NsTimeScaleManager>.instance.ForceStop();
        ClearBossCommandMode();
        m_uiScene.SetBossCommandJudge(m_currentBossJudgeIndex, false);
        CancelCombo();
        m_uiScene.DisableBossCommand(1.0f, false);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/TimingError", 1.0f);
        yield return NsCoroutine.WaitForSeconds(1.0f);
        SetEnableSpawnedNpcAI(true);
    }

    /// <summary>
    /// Success moves to phase 3, restores time scale and hides the bar. It then replays the windows
    /// as attacks: each attack starts once the elapsed unscaled time reaches that window's begin
    /// time and the previous attack has ended.
    /// </summary>
    IEnumerator<float> CoroutineSuccessBossCommand()
    {
        m_uiScene.SetBossCommandSuccess();
        CheckAccumProgressQuest(ContinuousQuestType.QuestSuccessBossCommand);
        yield return NsCoroutine.WaitForSecondsUnscaled(1.0f);
        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/HeroBossCommandSuccessAll", 1.0f);
        NsSingletonBehaviour<NsAudioManager>.instance.Stop(NsAudioType.BGM, "Bgm/Obstacle_boss", true);
        ProgressBossCommandMode();
        NsSingletonBehaviour<NsCameraManager>.instance.currCamera.DisableSlowRotationEffect();
        NsSingletonBehaviour<NsTimeScaleManager>.instance.ForceStop();
        m_uiScene.SetEnableSkillButton(false);
        m_uiScene.DisableBossCommand(1.0f, true);
        yield return NsCoroutine.WaitForSeconds(0.5f);

        m_currentBossJudgeIndex = 0;
        float elapsedTime = 0.0f;
        int oldIndex = -1;
        float oldTime = Time.unscaledTime;
        m_numBossCommandModeAttack = m_currentStageBossCmdScript.timesInfo.Count;
        while (m_currentBossJudgeIndex < m_currentStageBossCmdScript.timesInfo.Count)
        {
            NsBossCommandScript.NsTimeSet timeInfo = m_currentStageBossCmdScript.timesInfo[m_currentBossJudgeIndex];
            if (timeInfo.beginTime <= elapsedTime)
            {
                oldIndex = -1;
            }

            if (m_currentBossJudgeIndex != oldIndex && m_player.IsAttack() == false)
            {
                SetPlayerFastApproachToNpc();
                SetPlayerAttackState(SkillSlot.Attack, false);
                if (m_currentBossJudgeIndex + 1 >= m_currentStageBossCmdScript.timesInfo.Count)
                {
                    break;
                }
                NsBossCommandScript.NsTimeSet nextTimeInfo = m_currentStageBossCmdScript.timesInfo[++m_currentBossJudgeIndex];
                float timeDiff = nextTimeInfo.beginTime - timeInfo.beginTime;
                float aniTime = m_player.aniManager.GetAnimationLength(AnimationIndex.Attack);
                // A window gap shorter than the attack animation speeds it up to fit: a gap of 0.3
                // s with a 0.6 s animation plays at speed 2.
                if (timeDiff < aniTime)
                {
                    m_player.aniManager.SetAnimationSpeed(aniTime / timeDiff);
                }
                oldIndex = m_currentBossJudgeIndex;
                elapsedTime = timeInfo.beginTime;
            }
            elapsedTime += (Time.unscaledTime - oldTime);
            oldTime = Time.unscaledTime;
            yield return 0.0f;
        }

        yield return NsCoroutine.WaitForSeconds(2.0f);
        NsSingletonBehaviour<NsAudioManager>.instance.SetMute(NsAudioType.BGM, NsSingletonManaged<NsRoomManager>.instance.currMapScript.bgmName, false);
    }

    /// <summary>
    /// Decrements the replay attack count and reports whether any remain: with 3 windows,
    /// successive calls return true, true, false.
    /// </summary>
    public bool ProgressBossCommandAttack()
    {
        return (m_numBossCommandModeAttack -= 1) > 0;
    }

    /// <summary>
    /// Does nothing outside boss mode; otherwise returns to phase 0 and takes the camera out of its
    /// boss command views.
    /// </summary>
    void ClearBossCommandMode()
    {
        if (isBossCommandMode == false)
        {
            return;
        }
        m_bossCommandMode = 0;
        NsCamera camera = NsSingletonBehaviour<NsCameraManager>.instance.currCamera;
        camera.DisableSlowRotationEffect();
        camera.DisableBossCommandModeCamera();
    }

    /// <summary>
    /// Dashes the player forward so it stops at 80% of its attack range from the NPC's position,
    /// taking 0.05 s per unit. For 6 units apart with range 2.5 that is 4 units over 0.2 s. No move
    /// is made when already that close, but the duration is still returned.
    /// </summary>
    float SetPlayerFastApproachToNpc()
    {
        float distance = (m_currentNpc.position - m_player.position).magnitude
            - m_player.property.attackRange * 0.8f;
        float duration = (distance / 1.0f) * 0.05f;
        if (distance > 0.0f)
        {
            m_player.SetForceUniformDir(m_player.viewDir, distance, 0.0f, duration, 0.01f);
        }
        return duration;
    }

    void OnTimeOverCrazyCombo()
    {
        m_uiScene.DisableCrazyCombo();
    }

    void OnChangedCrazyComboMultiplier(float value)
    {
        m_uiScene.SetCrazyMultiplierLabel(value);
    }

    /// <summary>
    /// Resets the combo in the score manager and shows 0 on the combo display.
    /// </summary>
    void CancelCombo()
    {
        m_score.CancelCombo();
        m_uiScene.SetCombo(0);
    }

    /// <summary>
    /// When the app is sent to the background during active play, the pause menu is opened.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && null != m_uiScene && m_uiScene.IsEnabledGamePlayUI())
        {
            m_uiScene.OnPauseButton();
        }
    }
}
