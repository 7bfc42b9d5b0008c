/*
 * Drives the play scene's HUD and overlays. Awake finds the widgets by child name under _uiRoot,
 * sizes the full-screen backdrops, builds the looping crazy-combo tweens and hides the panels.
 * Start then shifts the top groups for banner ads and records origin positions. Game code calls
 * the public Set, Enable, Disable and Show methods to display score, combo, fever, crazy combo,
 * HP, coins, head popups, boss command bars and result screens, mostly as DOTween tweens or
 * NsCoroutine coroutines tagged "psu". Pausing sets Time.timeScale to 0, so effects that must move
 * while paused use unscaled time, and _isPause, shared by the pause, death and continue handlers,
 * stops the play clock in Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelveTia;

/// <summary>
/// PlayScene의 UI 스크립트 입니다.
/// </summary>
public class NsPlaySceneUI : NsSceneUI
{
    /// <summary>
    /// World-space point used as the hero's on-screen anchor: SetMoney places its popup 0.6 above
    /// it, and EnableCoinAppear flies coins horizontally toward its x of -0.8.
    /// </summary>
    Vector3 _centerOfHeroUIPosition = new Vector3(-0.8f, -0.2f, 0.0f);

    private UILabel         _scoreLabel             = null;
    private UILabel         _comboLabel             = null;
    private UILabel         _playTimeLabel          = null;
    /// <summary>
    /// Full-screen tinted texture used by the blink effect; Awake stretches it to the UI screen
    /// size.
    /// </summary>
    private UITexture       _fullscreenTexture      = null;

    /// <summary>
    /// Seconds of play accumulated in Update from Time.unscaledDeltaTime; it keeps growing while
    /// Time.timeScale is 0 unless _isPause is set, because Update returns before adding.
    /// </summary>
    private float           _playTime               = 0.0f;
    /// <summary>
    /// Last seconds value passed to SetTime; after the first minute it holds the seconds within the
    /// minute (0 to 59), not the total, because Update stores it after the modulo.
    /// </summary>
    private int             _oldSec                 = 0;

    private GameObject      _stageResult            = null;
    private GameObject      _scoreResult            = null;
    private UILabel         _totalScoreLabel        = null;
    private UILabel         _aquiredCoinsLabel      = null;
    private UILabel         _bossCommandScoreLabel  = null;
    private UILabel         _stageClearScoreLabel   = null;
    private UILabel         _maxComboLabel          = null;
    private UILabel         _maxCrazyComboLabel     = null;
    private UILabel         _moneyLabel             = null;

    /// <summary>
    /// Fever gauge with a value from 0 to 1, moved by the fever coroutines further down.
    /// </summary>
    private UIProgressBar   _feverProgress          = null;
    private UISprite        _feverBar               = null;

    private UILabel         _stageNumLabel          = null;

    private UILabel         _evadeLabel             = null;
    private UILabel         _opportunityAttackLabel = null;
    private UILabel         _breakAttackLabel       = null;

    private GameObject      _onPauseMenu            = null;
    private UIButton        _pauseButton            = null;
    /// <summary>
    /// Time scale and NsTimeScaleManager play time saved by OnPauseButton when that manager was
    /// running; OnContinueButton resumes it only when the saved time is non-zero, then resets both
    /// to 0.
    /// </summary>
    private float           _onPauseOldTimeScale        = 0.0f;
    private float           _onPauseOldTimeScaleTime    = 0.0f;
    /// <summary>
    /// Set by pausing and by OnPlayerDead, cleared by continue and revive; while true Update stops
    /// the play clock and OnPauseButton does nothing.
    /// </summary>
    private bool            _isPause                = false;

    private GameObject      _onDeadMenu             = null;

    private UIPanel         _bossCommand            = null;
    /// <summary>
    /// Five judge-window sprites and five matching OK marks, filled from children timing0..4 and
    /// timingOkSprite0..4 in Awake; a boss command shows at most this many windows.
    /// </summary>
    private UISprite[]      _bossCommandJudgeSprites = new UISprite[5];
    private UISprite[]      _bossCommandSuccessSprite = new UISprite[5];
    private UILabel         _bossCommandSuccessLabel= null;
    /// <summary>
    /// Tween that slides the boss command mover across the bar; non-null means a command is running
    /// (IsBossCommand), and OnBossCommandTimeOver or DisableBossCommand set it back to null.
    /// </summary>
    private DG.Tweening.Tween _bossCommandMoverTween    = null;

    private UIButton        _skillButton            = null;
    private UISprite        _skillCooltimeSprite    = null;
    private UISprite        _timingNoticeSprite     = null;
    private UISprite        _blockedSprite          = null;
    private DG.Tweening.Sequence _blockedSpriteLoopTween = null;

    private UILabel         _singleScoreLabel       = null;
    private DG.Tweening.Sequence _singleScoreSequence    = null;
    /// <summary>
    /// Handle of the random fever-bar colour coroutine, kept so SetFeverEnd can stop it.
    /// </summary>
    private IEnumerator<float> _feverGaugeColorCoroutine = null;

    private GameObject      _singleMoney        = null;
    private UISprite        _singleMoneyIcon        = null;
    private UILabel         _singleMoneyLabel       = null;
    private UISprite[]      _hpSprites              = null;
    /// <summary>
    /// World positions captured in Start; the tick-appear effect slides the combo and single-score
    /// labels back to these after offsetting them.
    /// </summary>
    private Vector3         _comboLabelOriginPos    = Vector3.zero;
    private Vector3         _singleScoreLabelOriginPos = Vector3.zero;

    private GameObject      _crazyCombo             = null;
    private UIProgressBar   _crazyTimeProgress      = null;
    private UILabel         _crazyMultiplierLabel   = null;
    private UISprite        _crazyGhostSprite       = null;
    /// <summary>
    /// Wrapper around the crazy-combo countdown tween, built in SetCrazyCombo and restarted on
    /// later combos while it is still playing.
    /// </summary>
    private NsTween         _crazyProgressTween     = new NsTween();
    private DG.Tweening.Sequence _crazyLabelLoopTween    = null;
    private DG.Tweening.Sequence _crazyProgressLoopTween = null;

    private UILabel         _tooEarlyTimingLabel    = null;
    private UILabel         _tooLateTimingLabel     = null;
    /// <summary>
    /// Head label currently popping above a character; EnableEvadeEffect and
    /// EnableFailedTimingResultEffect check it to decide which popup wins.
    /// </summary>
    private UILabel         _currentHeadLabel       = null;

    private GameObject      _bossCommandIntro       = null;
    private GameObject      _feverLabelEffect       = null;
    private DG.Tweening.Sequence _feverLabelLoopTween    = null;
	private DG.Tweening.Sequence _feverScaleLoopTween    = null;

    private UILabel         _allClearLabel          = null;
    private UILabel         _skillUseErrorLabel     = null;

    private GameObject      _tutorialRoot           = null;
    private GameObject      _tutorialTouchLead      = null;
    private UIPanel         _tutorialTitle          = null;
    private UISprite        _tutorialGood           = null;
    private DG.Tweening.Tween _crazyComboCloseEffectTween = null;

    /// <summary>
    /// Handles of the coroutines that keep the blocked and timing-notice sprites over their
    /// character; null means none is running, so the Enable methods start one only once and the
    /// Disable methods kill and null it.
    /// </summary>
    private IEnumerator<float> _coroutineBlockuiPosUpdator = null;
    private IEnumerator<float> _coroutineTimingNoticePosUpdator = null;

    private GameObject      _infiniteModePanel      = null;
    /// <summary>
    /// Authored colours of the five infinite-mode level sprites, saved in Awake before the sprites
    /// are whitened; EnableInifiniteBar restores them level by level.
    /// </summary>
    private Color[]          _infiniteModeBarColors  = null;

    private GameObject      _questCompleted         = null;
    /// <summary>
    /// Local position of the quest panel captured in Start; ShowQuestInfo slides the panel in from
    /// the mirrored y and returns it here.
    /// </summary>
    private Vector3         _questCompletionOriginPos   = Vector3.zero;

    /// <summary>
    /// Read-only view of _isPause for other code.
    /// </summary>
    public bool isPause{
        get{
            return _isPause;
        }
    }

    /// <summary>
    /// Resolves widgets by child name under _uiRoot, sizes the backdrops to the UI screen, resets
    /// the pause, timer and tween state, then hides the panels so the scene starts with only the
    /// base HUD.
    /// </summary>
    protected override void Awake ()
    {
        base.Awake();

        this.targetScene = SceneType.PlayScene;

        _scoreLabel             = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "ScoreLabel");
        _comboLabel             = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "ComboLabel");
        _playTimeLabel          = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "TimeLabel");
        _fullscreenTexture      = FFNGUIUtil.FindUI<UITexture>(_uiRoot.transform, "FullscreenTexture");
        _stageResult            = FFUtil.GetTransformByName(_uiRoot.transform, "StageResult").gameObject;
        _scoreResult            = FFUtil.GetTransformByName(_uiRoot.transform, "ScoreResult").gameObject;
        _totalScoreLabel        = FFNGUIUtil.FindUI<UILabel>(_scoreResult.transform, "TotalScoreLabel");
        _aquiredCoinsLabel      = FFNGUIUtil.FindUI<UILabel>(_scoreResult.transform, "AquireCoinLabel");
        _bossCommandScoreLabel  = FFNGUIUtil.FindUI<UILabel>(_scoreResult.transform, "BossCmdScoreLabel");
        _stageClearScoreLabel   = FFNGUIUtil.FindUI<UILabel>(_scoreResult.transform, "StageClearScoreLabel");
        _maxComboLabel          = FFNGUIUtil.FindUI<UILabel>(_scoreResult.transform, "MaxComboLabel");
        _maxCrazyComboLabel     = FFNGUIUtil.FindUI<UILabel>(_scoreResult.transform, "MaxCrazyComboLabel");
        _feverProgress          = FFNGUIUtil.FindUI<UIProgressBar>(_uiRoot.transform, "feverProgress");
        // The fever bar sprite is the child "bar" of the progress widget; its colour is randomised
        // during fever and reset to white when fever ends.
        _feverBar               = FFNGUIUtil.FindUI<UISprite>(_feverProgress.transform, "bar");
        _stageNumLabel          = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "StageNumLabel");
        _stageNumLabel.gameObject.SetActive(false);
        _evadeLabel             = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "EvadeLabel");
        _opportunityAttackLabel = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "OpportunityAttackLabel");
        _onPauseMenu            = FFUtil.GetTransformByName(_uiRoot.transform, "PauseUI").gameObject;
        _pauseButton            = FFNGUIUtil.FindUI<UIButton>(_uiRoot.transform, "StopButton");
        _onDeadMenu             = FFUtil.GetTransformByName(_uiRoot.transform, "DeadUI").gameObject;
        _breakAttackLabel       = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "BreakAttackLabel");
        _bossCommand            = FFNGUIUtil.FindUI<UIPanel>(_uiRoot.transform, "BossCommand");
        // The loop bound of 5 matches the sizes of the two judge arrays declared above.
        for (int i = 0 ; i < 5 ; ++i)
        {
            _bossCommandJudgeSprites[i] = FFNGUIUtil.FindUI<UISprite>(_bossCommand.transform, "timing" + i);
            _bossCommandSuccessSprite[i]= FFNGUIUtil.FindUI<UISprite>(_bossCommand.transform, "timingOkSprite" + i);
            
        }
        _bossCommandSuccessLabel= FFNGUIUtil.FindUI<UILabel>(_bossCommand.transform, "SuccessLabel");
        _skillButton            = FFNGUIUtil.FindUI<UIButton>(_uiRoot.transform, "SkillButton");
        _skillCooltimeSprite    = FFNGUIUtil.FindUI<UISprite>(_skillButton.transform, "Cooltime");
        _timingNoticeSprite     = FFNGUIUtil.FindUI<UISprite>(_uiRoot.transform, "TimingNoticeSprite");
        _blockedSprite          = FFNGUIUtil.FindUI<UISprite>(_uiRoot.transform, "BlockedSprite");
        _singleScoreLabel       = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "SingleScoreLabel");
        _singleMoney            = FFUtil.GetTransformByName(_uiRoot.transform, "SingleMoney").gameObject;
        _singleMoneyIcon        = FFNGUIUtil.FindUI<UISprite>(_singleMoney.transform, "SingleMoneyIcon");
        _singleMoneyLabel       = FFNGUIUtil.FindUI<UILabel>(_singleMoney.transform, "SingleMoneyLabel");
        _moneyLabel             = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "MoneyLabel");

        GameObject hpRoot       = FFUtil.GetTransformByName(_uiRoot.transform, "HeroHpSprites").gameObject;
        // Every UISprite under HeroHpSprites becomes one HP pip in GetComponentsInChildren order;
        // SetCurrentHP treats index i as HP point i + 1, and all pips start hidden.
        _hpSprites              = hpRoot.GetComponentsInChildren<UISprite>();
        for (int i = 0 ; i < _hpSprites.Length ; ++i)
        {
            _hpSprites[i].gameObject.SetActive(false);
        }

        _crazyCombo             = FFUtil.GetTransformByName(_uiRoot.transform, "CrazyCombo").gameObject;
        _crazyTimeProgress      = FFNGUIUtil.FindUI<UIProgressBar>(_crazyCombo.transform, "CrazyProgressBar");
        _crazyMultiplierLabel   = FFNGUIUtil.FindUI<UILabel>(_crazyCombo.transform, "CrazyComboMultiplyLabel");
        _crazyGhostSprite       = FFNGUIUtil.FindUI<UISprite>(_crazyCombo.transform, "CrazyComboGhostSprite");

        _tooEarlyTimingLabel    = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "TooEarlyLabel");
        _tooLateTimingLabel     = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "TooLateAttackLabel");

        _bossCommandIntro       = FFUtil.GetTransformByName(_uiRoot.transform, "BossCommandIntro").gameObject;
        _feverLabelEffect       = FFUtil.GetTransformByName(_uiRoot.transform, "FeverModeEffect").gameObject;

        _allClearLabel          = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "AllClearTextLabel");
        _skillUseErrorLabel     = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "ErrorUseSkillLabel");

        _tutorialTouchLead      = FFUtil.GetTransformByName(_uiRoot.transform, "TutorialTouchLead").gameObject;
        _tutorialTitle          = FFNGUIUtil.FindUI<UIPanel>(_uiRoot.transform, "TutorialTitle");
        _tutorialGood           = FFNGUIUtil.FindUI<UISprite>(_uiRoot.transform, "TutorialGoodSprite");
        _tutorialRoot           = FFUtil.GetTransformByName(_uiRoot.transform, "Tutorial").gameObject;

        _infiniteModePanel      = FFUtil.GetTransformByName(_uiRoot.transform, "InfiniteModePanel").gameObject;

        _questCompleted         = FFUtil.GetTransformByName(_uiRoot.transform, "QuestCompleted").gameObject;

        // Stretches the blink texture to the UI screen size from the base class so a blink covers
        // the whole view.
        _fullscreenTexture.width    = _uiScreenWidth;
        _fullscreenTexture.height   = _uiScreenHeight;
        // The stage result, dead menu, pause menu and boss command panels are switched on here,
        // their "back" textures sized to the screen, and all of them are switched off again
        // further down, so each starts hidden with a full-screen backdrop ready.
        _stageResult.SetActive(true);

        UITexture texture           = FFNGUIUtil.FindUI<UITexture>(_stageResult.transform, "back");
        texture.width               = _uiScreenWidth;
        texture.height              = _uiScreenHeight;
        _onDeadMenu.SetActive(true);

        texture                     = FFNGUIUtil.FindUI<UITexture>(_onDeadMenu.transform, "back");
        texture.width               = _uiScreenWidth;
        texture.height              = _uiScreenHeight;

        _onPauseMenu.SetActive(true);
        texture                     = FFNGUIUtil.FindUI<UITexture>(_onPauseMenu.transform, "back");
        texture.width               = _uiScreenWidth;
        texture.height              = _uiScreenHeight;

        _bossCommand.gameObject.SetActive(true);
        texture                     = FFNGUIUtil.FindUI<UITexture>(_bossCommand.transform, "back");
        texture.width               = _uiScreenWidth;
        texture.height              = _uiScreenHeight;

        _isPause                    = false;

        _playTime                   = 0.0f;
        _oldSec                     = 0;

        _onPauseOldTimeScaleTime    = 0.0f;
        _onPauseOldTimeScale        = 0.0f;

        _bossCommandMoverTween      = null;
        _blockedSpriteLoopTween     = null;
        _feverLabelLoopTween        = null;
        _singleScoreSequence        = null;
		_feverScaleLoopTween		= null;
        _crazyComboCloseEffectTween = null;

        _coroutineBlockuiPosUpdator = null;
        _coroutineTimingNoticePosUpdator = null;

        // Equal old and new score sets the text directly without the count-up coroutine;
        // SetFeverProgress(0) starts a coroutine that settles the bar at 0; gameplay buttons start
        // disabled until SetEnableGamePlayUI(true).
        SetScore(0 , 0);
        SetCombo(0);
        SetTime(0 , 0);
        SetFeverProgress(0.0f);
        SetEnableGamePlayUI(false);

        _playTimeLabel.gameObject.SetActive(false);
        _stageResult.SetActive(false);
        _scoreResult.SetActive(false);
        _onPauseMenu.SetActive(false);
        _onDeadMenu.SetActive(false);
        _evadeLabel.gameObject.SetActive(false);
        _opportunityAttackLabel.gameObject.SetActive(false);
        _breakAttackLabel.gameObject.SetActive(false);
        _bossCommand.gameObject.SetActive(false);
        // Zero fill means no cooldown is showing, which SetEnableGamePlayUI requires before it
        // enables the skill button.
        _skillCooltimeSprite.fillAmount     = 0.0f;
        _timingNoticeSprite.gameObject.SetActive(false);
        _blockedSprite.gameObject.SetActive(false);
        _singleScoreLabel.gameObject.SetActive(false);
        _singleMoney.SetActive(false);
        _fullscreenTexture.gameObject.SetActive(false);
        _crazyCombo.SetActive(false);
        _comboLabel.gameObject.SetActive(false);
        _tooEarlyTimingLabel.gameObject.SetActive(false);
        _tooLateTimingLabel.gameObject.SetActive(false);
        _bossCommandIntro.SetActive(false);
        _feverLabelEffect.SetActive(false);
        _allClearLabel.gameObject.SetActive(false);
        _skillUseErrorLabel.gameObject.SetActive(false);
        _tutorialRoot.SetActive(false);
        _tutorialTouchLead.SetActive(false);
        _tutorialTitle.gameObject.SetActive(false);
        _tutorialGood.gameObject.SetActive(false);
        _infiniteModePanel.SetActive(false);
        _questCompleted.SetActive(false);

        UIPanel crazyComboLabel = FFNGUIUtil.FindUI<UIPanel>(_crazyCombo.transform, "MainLabel");

        // Endless pulse of the crazy-combo title between 1.05 and 1.0 scale, 0.3 s each way;
        // SetUpdate(true) runs it on unscaled time so it keeps moving while Time.timeScale is 0.
        // It is built once here and killed in OnDestroy.
        _crazyLabelLoopTween = DOTween.Sequence();
        _crazyLabelLoopTween.Append(crazyComboLabel.transform.DOScale(1.05f, 0.3f));
        _crazyLabelLoopTween.Append(crazyComboLabel.transform.DOScale(1.0f, 0.3f));
        _crazyLabelLoopTween.SetLoops(-1);
        _crazyLabelLoopTween.SetUpdate(true);

        // The crazy-combo bar colour swings between its original colour and the same colour with
        // green raised by 0.5, half a second each way, looping on unscaled time until OnDestroy.
        UISprite bar = (UISprite)_crazyTimeProgress.foregroundWidget;
        Color barColorOri = bar.color;
        Color barColorTo = bar.color;
        barColorTo.g += 0.5f;

        _crazyProgressLoopTween = DOTween.Sequence();

        _crazyProgressLoopTween.Append(DOTween.To(() => bar.color, x => bar.color = x, barColorTo, 0.5f));
        _crazyProgressLoopTween.Append(DOTween.To(() => bar.color, x => bar.color = x, barColorOri, 0.5f));
        _crazyProgressLoopTween.SetLoops(-1);
        _crazyProgressLoopTween.SetUpdate(true);

        // Stores each level sprite's authored colour and paints the sprite white, so white marks
        // an unlit level; DisableInfiniteBar relies on that white check.
        _infiniteModeBarColors = new Color[5];
        for(int i=0; i<5; ++i){
            UISprite sprite = FFNGUIUtil.FindUI<UISprite>(_infiniteModePanel.transform, "levelSprite" + i.ToString());
            _infiniteModeBarColors[i] = sprite.color;
            sprite.color = Color.white;
        }
    }

    /// <summary>
    /// Lights levels 0 through index one after another: each sprite gets a 0.1 s scale punch and
    /// its saved colour when the punch ends. Example: index 2 chains three punches, about 0.3 s in
    /// all, ending with levels 0 to 2 coloured. Indexes outside 0 to 4 do nothing, and levels
    /// already lit are punched again.
    /// </summary>
    public void EnableInifiniteBar(int index){
        if(0 > index || 5 <= index){
            return;
        }

        Sequence seq = DOTween.Sequence();

        for(int i=0; i<=index; ++i){
            UISprite sprite = FFNGUIUtil.FindUI<UISprite>(_infiniteModePanel.transform, "levelSprite" + i.ToString());
            Tween tween = DOTween.Punch(() => sprite.transform.localScale, x => sprite.transform.localScale = x, Vector3.up + Vector3.right, 0.1f, 10, 1.0f);
            Color color = _infiniteModeBarColors[i];
            tween.OnComplete(() =>{
                sprite.color = color;
            });
            seq.Append(tween);
        }

        seq.SetUpdate(true);
    }

    /// <summary>
    /// Turns lit levels back to white from the top level down, each fading over 0.1 s in sequence;
    /// levels already white are skipped and add no time. This and EnableInifiniteBar both run on
    /// unscaled time.
    /// </summary>
    public void DisableInfiniteBar(){
        Sequence seq = DOTween.Sequence();

        for(int i=4; i>=0; --i){
            UISprite sprite = FFNGUIUtil.FindUI<UISprite>(_infiniteModePanel.transform, "levelSprite" + i.ToString());
            if(sprite.color != Color.white){
                Tween tween = DOTween.To( () => sprite.color, x => sprite.color= x, Color.white, 0.1f);
                seq.Append(tween);
            }
        }

        seq.SetUpdate(true);
    }

    /// <summary>
    /// Runs after Awake. When the banner-removed status is 0 the top HUD groups are shifted first,
    /// and only then are the origin positions captured, so the slide-in effects return labels to
    /// their shifted places.
    /// </summary>
    protected override void Start ()
    {
        if (NsSingletonManaged<NsMyInfo>.instance.GetGameStatus(GameStatusType.IsBannerRemoved) == 0)
        {
            ChangeTopUIPositionByBannerAds();
        }

        _comboLabelOriginPos = _comboLabel.transform.position;
        _singleScoreLabelOriginPos = _singleScoreLabel.transform.position;
        _questCompletionOriginPos = _questCompleted.transform.localPosition;
    }

    /// <summary>
    /// Handles the Escape key and the on-screen play clock each frame.
    /// </summary>
    protected override void Update ()
    {
        // escape key
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while the dead menu is up. Otherwise it pauses when the pause
            // button is enabled; since OnPauseButton disables that button, a second Escape reaches
            // the else branch and continues from the pause menu.
            if (!_onDeadMenu.activeSelf)
            {
                if (_pauseButton.isEnabled)
                {
                    OnPauseButton();
                }
                else
                {
                    if (_onPauseMenu.activeSelf)
                    {
                        OnContinueButton();
                    }
                }
            }
        }

        // While paused or dead the clock is neither redrawn nor advanced.
        if (_isPause)
        {
            return;
        }

        // Redraws only when the rounded second differs from _oldSec. Example: _playTime 75.4
        // rounds to 75, min becomes 1, the seconds become 15, SetTime shows "1 : 15" and _oldSec
        // stores 15.
        int rSec = Mathf.RoundToInt(_playTime);
        if (rSec != _oldSec)
        {
            int min = (int)(rSec / 60);
            if (0 < min)
            {
                rSec %= 60;
            }

            SetTime(min , rSec);
            _oldSec = rSec;
        }

        // Unscaled time keeps the clock at real speed under any Time.timeScale; the add comes
        // after the redraw, so the label trails by one frame.
        _playTime += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Moves every child of Static/TopRight and of Dynamic/TopRight, TopLeft and TopMid down by an
    /// amount chosen from the screen height in density-independent units, where dpi / 160 is the
    /// density.
    /// </summary>
    public void ChangeTopUIPositionByBannerAds()
    {
        float changeYValue = 0.0f;

        // Example: dpi 480 gives density 3; a 1920-pixel-high screen is 640 units, the middle
        // band, so every child moves by -65. At 400 units or less the shift is -50, above 720 it
        // is -105.
        float standardDensity = Screen.dpi / 160.0f;
        float height = Screen.height / standardDensity;

        if (height <= 400.0f)
        {
            changeYValue = -50.0f;
        }
        else if (height > 720.0f)
        {
            changeYValue = -105.0f;
        }
        else
        {
            changeYValue = -65.0f;
        }

        GameObject statics  = FFUtil.GetTransformByName(_uiRoot.transform, "Static").gameObject;
        GameObject topright = FFUtil.GetTransformByName(statics.transform, "TopRight").gameObject;
        for (int i = 0; i < topright.transform.childCount; i++)
        {
            var child = topright.transform.GetChild(i);
            child.AddLocalPositionY(changeYValue);
        }

        GameObject dynamics = FFUtil.GetTransformByName(_uiRoot.transform, "Dynamic").gameObject;
        GameObject dynamicTopright = FFUtil.GetTransformByName(dynamics.transform, "TopRight").gameObject;
        for (int i = 0; i < dynamicTopright.transform.childCount; i++)
        {
            var child = dynamicTopright.transform.GetChild(i);
            child.AddLocalPositionY(changeYValue);
        }
        GameObject dynamicTopleft = FFUtil.GetTransformByName(dynamics.transform, "TopLeft").gameObject;
        for (int i = 0; i < dynamicTopleft.transform.childCount; i++)
        {
            var child = dynamicTopleft.transform.GetChild(i);
            child.AddLocalPositionY(changeYValue);
        }

        GameObject dynamicTopmid = FFUtil.GetTransformByName(dynamics.transform, "TopMid").gameObject;
        for (int i = 0; i < dynamicTopmid.transform.childCount; i++)
        {
            var child = dynamicTopmid.transform.GetChild(i);
            child.AddLocalPositionY(changeYValue);
        }

    }

    /// <summary>
    /// 길안내 문구 설정
    /// </summary>
    /// <param name="enable">On/Off</param>
    public void SetNotifyTutorial(bool enable)
    {
        // Showing fades the title in from alpha 0 over 0.5 s; hiding fades it out and deactivates
        // it only when the fade finishes. Both fades run on scaled time.
        if (enable)
        {
            _tutorialTitle.gameObject.SetActive(true);
            _tutorialTitle.alpha = 0.0f;
            DOTween.To(()=> _tutorialTitle.alpha, x => _tutorialTitle.alpha = x, 1.0f, 0.5f);
        }
        else
        {
            DOTween.To(() => _tutorialTitle.alpha, x => _tutorialTitle.alpha = x, 0.0f, 0.5f).OnComplete(() =>
            {
                _tutorialTitle.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 튜토리얼 기능 설정
    /// </summary>
    /// <param name="enable">On/Off</param>
    public void SetEnableTutorial(bool enable)
    {
        _tutorialRoot.SetActive(enable);
    }

    /// <summary>
    /// 터치 안내 손가락 설정
    /// </summary>
    /// <param name="enable">On/Off</param>
    public void SetEnableTutorialTouchLead(bool enable)
    {
        _tutorialTouchLead.SetActive(enable);
    }

    /// <summary>
    /// GOOD !!! 출력
    /// </summary>
    /// <param name="enable">GOOD!!! 설정</param>
    public void SetEnableTutorialGood(bool enable)
    {
        // Alpha is reset to 1 because the hide branch leaves it at 0; the sprite then grows from
        // zero to full size with a bouncing ease over 0.5 s, and hiding fades its colour alpha
        // before deactivating it.
        if(enable)
        {
            _tutorialGood.alpha = 1.0f;
            _tutorialGood.gameObject.SetActive(true);
            _tutorialGood.gameObject.transform.localScale = Vector3.zero;

            _tutorialGood.gameObject.transform.DOScale(1.0f , 0.5f).SetEase(Ease.OutBounce);
        }
        else
        {
            DOTween.ToAlpha(() => _tutorialGood.color, x => _tutorialGood.color = x, 0.0f, 0.5f).OnComplete(() =>
            {
                _tutorialGood.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 객체 파괴.
    /// </summary>
    private void OnDestroy()
    {
        // Kills the endless loop tweens this class built, then the coroutines started under the
        // "psu" tag, so none of them keeps touching widgets after this object is gone.
        _crazyProgressLoopTween.Kill(false);
        _crazyProgressLoopTween = null;
        _crazyLabelLoopTween.Kill(false);
        _crazyLabelLoopTween = null;
        _feverLabelLoopTween.Kill(false);
        _feverLabelLoopTween = null;
        _blockedSpriteLoopTween.Kill(false);
        _blockedSpriteLoopTween = null;
		_feverScaleLoopTween.Kill(false);
		_feverScaleLoopTween = null;

        NsCoroutine.KillCoroutinesTag("psu");
    }

    /// <summary>
    /// 게임 플레이 중 필요한 UI의 사용가부 설정.
    /// </summary>
    /// <param name="enable">사용가부</param>
    public void SetEnableGamePlayUI(bool enable)
    {
        // isCooltimeRunning is true when the cooldown fill is about zero, that is when no cooldown
        // is showing; enabling the gameplay UI therefore turns the skill button on only after
        // CoroutineSkillCooltime has finished, while disabling turns both buttons off.
        bool isCooltimeRunning      = NsMath.Approximately(_skillCooltimeSprite.fillAmount, 0.0f);
        _pauseButton.isEnabled      = enable;
        _skillButton.isEnabled      = enable && isCooltimeRunning;
    }

    /// <summary>
    /// Reports the pause button state, which SetEnableGamePlayUI keeps in step with the gameplay UI
    /// flag.
    /// </summary>
    public bool IsEnabledGamePlayUI()
    {
        return _pauseButton.isEnabled;
    }

    public void SetEnableSkillButton(bool enable)
    {
        _skillButton.isEnabled = enable;
    }

    /// <summary>
    /// UILock stays set while the quit dialog is open, blocking repeat taps; confirming reserves a
    /// load of the intro scene and restores Time.timeScale to 1, since pausing left it at 0, and
    /// cancelling clears the lock.
    /// </summary>
    public void OnExitButtonOnPause()
    {
        if( UILock == true){
            return;
        }
        SetUILock();

        NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("AskQuitPlay") , DislogBoxType.TwoButton , delegate()
        {
            NsSingletonManaged<NsLoadingManager>.instance.ReserveSceneLoad(SceneType.IntroScene);
            Time.timeScale = 1.0f;
        } , delegate()
        {
            ClearUILock();
        } , true);
    }

    public void OnContinueButton ()
    {
        // A non-zero saved play time means a NsTimeScaleManager effect was cut off by
        // OnPauseButton; it is resumed with the saved scale and time and the saved values are
        // cleared. Otherwise normal speed is restored.
        if (false == NsMath.Approximately(_onPauseOldTimeScaleTime, 0.0f))
        {
            NsSingletonBehaviour<NsTimeScaleManager>.instance.Play(_onPauseOldTimeScale, _onPauseOldTimeScaleTime);
            _onPauseOldTimeScale     = 0.0f;
            _onPauseOldTimeScaleTime = 0.0f;
        }
        else
        {
            Time.timeScale  = 1.0f;
        }
        _onPauseMenu.SetActive(false);
        _isPause        = false;
        SetEnableGamePlayUI(true);
        // The boss command mover runs on unscaled time, so it is resumed by hand; the quest panel
        // shown by the pause screen is hidden again.
        ResumeUnscaledTimeTweens();
        DisableQuestInfo();
    }

    /// <summary>
    /// Hides the Continue button before handing over to the play scene's game-over ending.
    /// </summary>
    public void OnExitButton ()
    {
        if(UILock){
            return;
        }

        GameObject continueButton = FFUtil.GetTransformByName(_onDeadMenu.transform, "Continue").gameObject;
        continueButton.SetActive(false);
        
        // The cast requires the current scene to be an NsPlayScene.
        NsPlayScene playScene = (NsPlayScene)NsSingletonBehaviour<NsSceneManager>.instance.curScene;
        playScene.OnGameOverEnd();
    }

    /// <summary>
    /// Money is first deducted locally through UseMoney; only if that succeeds is the UI locked and
    /// the matching "GM" subtraction requested through NsPlayfabManager. A true result plays the
    /// sound and revives the player, false shows the not-enough-money dialog, and the error
    /// callback only unlocks and hides the loading indicator.
    /// </summary>
    public void OnContinueUseMoneyButton ()
    {
        if(UILock){
            return;
        }

        int price = NsSingletonManaged<NsPlayConstant>.instance.CoinPriceContinue;
        if (NsSingletonManaged<NsMyInfo>.instance.UseMoney(price))
        {
            SetUILock();
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(true);

            NsSingletonBehaviour<NsPlayfabManager>.instance.RequestSubVirtualCurrency(
                "GM", price,
                delegate(bool check , int modifiedMoney , int rechargeTime)
                {
                    ClearUILock();
                    NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);
                    if (check)
                    {
                        NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/UseMoney" , 1.0f);
                        NsCoroutine.RunCoroutine(CoroutinePlayerResurrection(), "psu");
                        _isPause     = false;
                        SetEnableGamePlayUI(true);
                        ResumeUnscaledTimeTweens();
                    }
                    else
                    {
                        NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox( Localization.Get("NotEnoughMoney") , DislogBoxType.OneButton);
                    }
                },
                delegate()
                {
                    ClearUILock();
                    NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);
                }
            );            
        }
        else
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox( Localization.Get("NotEnoughMoney") , DislogBoxType.OneButton);
        }
    }

    /// <summary>
    /// Unlike the paid continue this sets no UI lock; the revive runs from the callback passed to
    /// AdvertisingShow.
    /// </summary>
    public void OnContinueViewAdsButton ()
    {
        if (UILock)
        {
            return;
        }

        NsSingletonBehaviour<AdsManager>.instance.AdvertisingShow(
            delegate()
            {
                NsCoroutine.RunCoroutine(CoroutinePlayerResurrection(), "psu");
                _isPause = false;
                SetEnableGamePlayUI(true);
                ResumeUnscaledTimeTweens();
            }
        );
    }

    /// <summary>
    /// Shared revive sequence for both continue paths: hides the dead menu, calls the play scene's
    /// first revive step, waits 2 s through NsCoroutine and then calls the second step.
    /// </summary>
    private IEnumerator<float> CoroutinePlayerResurrection()
    {
        _onDeadMenu.SetActive(false);

        NsPlayScene playScene = (NsPlayScene)NsSingletonBehaviour<NsSceneManager>.instance.curScene;
        playScene.OnPlayerResurrectionVerse1();
        yield return NsCoroutine.WaitForSeconds(2.0f);
        playScene.OnPlayerResurrectionVerse2();
    }

    /// <summary>
    /// Marks the UI paused so the clock stops and pause input is ignored, shows the dead menu, and
    /// shows Continue only when isAvailableContinue is true. The labels show the continue price,
    /// such as "x 100", and the player's current money.
    /// </summary>
    public void OnPlayerDead (bool isAvailableContinue)
    {
        _isPause        = true;
        _onDeadMenu.SetActive(true);
        
        GameObject continueButton = FFUtil.GetTransformByName(_onDeadMenu.transform, "Continue").gameObject;
        continueButton.SetActive(isAvailableContinue);

        UILabel priceLabel = FFNGUIUtil.FindUI<UILabel>(_onDeadMenu.transform, "ContinuePriceLabel");
        priceLabel.text = string.Format("x {0}" , NsSingletonManaged<NsPlayConstant>.instance.CoinPriceContinue);

        UILabel youHaveLabel = FFNGUIUtil.FindUI<UILabel>(_onDeadMenu.transform, "YouHaveMoneyLabel");
        youHaveLabel.text = string.Format("({0} : {1})" , Localization.Get("NowHave") , NsSingletonManaged<NsMyInfo>.instance.money);
    }

    /// <summary>
    /// Saves any running NsTimeScaleManager effect (current Time.timeScale and its play time) and
    /// force-stops it, then freezes the game with Time.timeScale 0. Tweens on unscaled updates keep
    /// running, so the boss command mover is paused explicitly. The pause screen also shows the
    /// quest panel without its slide animation.
    /// </summary>
    public void OnPauseButton ()
    {
        if(_isPause)
        {
            return;
        }

        if (NsSingletonBehaviour<NsTimeScaleManager>.instance.isPlaying)
        {
            _onPauseOldTimeScale        = Time.timeScale;
            _onPauseOldTimeScaleTime    = NsSingletonBehaviour<NsTimeScaleManager>.instance.playTime;
            NsSingletonBehaviour<NsTimeScaleManager>.instance.ForceStop();
        }
        Time.timeScale = 0.0f;

        _isPause        = true;
        _onPauseMenu.SetActive(true);
        SetEnableGamePlayUI(false);
        PauseUnscaledTimeTweens();
        ShowQuestInfo(true);
    }

    /// <summary>
    /// Forwards the skill tap to the current scene, which the cast requires to be an NsPlayScene.
    /// </summary>
    public void OnSkillButton ()
    {
        NsPlayScene playScene = (NsPlayScene)NsSingletonBehaviour<NsSceneManager>.instance.curScene;
        playScene.OnUsePlayerSkill();
    }

    /// <summary>
    /// The boss command mover is the unscaled tween kept in a field, so it is the one stopped here;
    /// other unscaled tweens keep playing through the pause.
    /// </summary>
    private void PauseUnscaledTimeTweens()
    {
        if( _bossCommandMoverTween != null){
            _bossCommandMoverTween.Pause();
        }
    }

    private void ResumeUnscaledTimeTweens()
    {
        if( _bossCommandMoverTween != null){
            _bossCommandMoverTween.Play();
        }
    }

    /// <summary>
    /// Minutes appear only from the first minute on and nothing is zero-padded: (0, 42) shows "42",
    /// (2, 5) shows "2 : 5".
    /// </summary>
    public void SetTime (int min , int sec)
    {
        _playTimeLabel.text = ( 0 == min ) ? sec.ToString() : string.Format("{0} : {1}" , min , sec);
    }

    /// <summary>
    /// Equal values set the text at once; otherwise the label counts up over about a second through
    /// CoroutineSetNumberTextEffect.
    /// </summary>
    public void SetScore (int oldscore , int score)
    {
        if (oldscore == score)
        {
            SetScoreText(score);
        }
        else
        {
            NsCoroutine.RunCoroutine(CoroutineSetNumberTextEffect(oldscore, score, SetScoreText), "psu");
        }
    }

    private void SetScoreText(int value)
    {
        _scoreLabel.text = value.ToString();
    }

    /// <summary>
    /// 사망하면서 지급한 재화양 표시.
    /// </summary>
    /// <param name="money">표시할 재화양</param>
    public void SetMoney(float money)
    {
        // Pops the amount with one decimal (2.5 shows "2.5") at 0.6 above the hero anchor, raises
        // it by 0.2 over 0.7 s, then fades icon and label together over 0.3 s and hides the popup.
        // The sequence runs on scaled time.
        _singleMoney.SetActive(true);

        _singleMoneyIcon.alpha = 1.0f;
        _singleMoneyLabel.alpha = 1.0f;
        _singleMoneyLabel.text = money.ToString("F1");

        Vector3 orginPos = _centerOfHeroUIPosition;
        orginPos.y += 0.6f;
        _singleMoney.transform.position = orginPos;

        var labelMoveSequance = DOTween.Sequence();

        labelMoveSequance.Append(_singleMoney.transform.DOMoveY(orginPos.y + 0.2f, 0.7f));

        var iconFadeOut = DOTween.Sequence();
        iconFadeOut.Join( DOTween.To(() => _singleMoneyIcon.alpha, x => _singleMoneyIcon.alpha = x, 0.0f, 0.3f));
        iconFadeOut.Join( DOTween.To(() => _singleMoneyLabel.alpha, x => _singleMoneyLabel.alpha = x, 0.0f, 0.3f));
        labelMoveSequance.Append(iconFadeOut);

        labelMoveSequance.OnComplete( ()=>
        {
            // Unity's null check also catches a destroyed object, so the completion does nothing
            // if the popup was destroyed first.
            if(null != _singleMoney)
            {
                _singleMoney.SetActive(false);
            }
        });
    }

    private void SetMoneyText(uint value)
    {
        _moneyLabel.text = value.ToString();
    }

    public void SetSingleScore (int singleScore, int addedByCrazy, float accuracy)
    {
        SetSingleScoreText(singleScore, addedByCrazy, accuracy);
    }

    private IEnumerator<float> CoroutineSetNumberTextEffect (int from , int to , System.Action<int> func)
    {
        const float scoreUpdateTime = 1.0f;
        // unit is the per-frame step that covers the range in about scoreUpdateTime seconds at the
        // average frame time. Example: 0 to 600 at 1/60 s per frame gives a step of 10, about 60
        // frames. If to is below from the loop body never runs and only the final call sets the
        // value; that call also replaces the last truncated step with the exact target.
        float unit = (to - from) * (NsSingletonBehaviour<NsMainScript>.instance.averageFrameTime / scoreUpdateTime);

        for (float i = from; i <= to; i += unit)
        {
            func((int)i);
            yield return 0;
        }

        func(to);
    }

    private void SetSingleScoreText(int value, int addedByCrazy, float accuracy)
    {
        // The crazy-combo bonus is shown in brackets only when non-zero: 120 with 30 shows "120
        // (+30)".
        if( addedByCrazy == 0){
            _singleScoreLabel.text = value.ToString();
        }else{
            _singleScoreLabel.text = string.Format("{0} (+{1})", value, addedByCrazy);
        }

        _singleScoreLabel.alpha = 1.0f;

        UILabel accuracyLabel = FFNGUIUtil.FindUI<UILabel>(_singleScoreLabel.transform, "AccuracyLabel");
        // Accuracy is a 0 to 1 fraction truncated to a whole percent, so 0.857 shows 85%; a value
        // of about zero hides the label.
        accuracyLabel.text = string.Format("{0} ({1}%)", Localization.Get("Accuracy"), (int)(accuracy * 100.0f));
        accuracyLabel.enabled = (NsMath.Approximately(accuracy, 0.0f)) ? false : true;

        // A running sequence is killed so a new score restarts the show-and-fade; the new one
        // slides in over 0.2 s, holds 2 s, fades over 0.5 s on unscaled time and clears the field
        // when done.
        if ( _singleScoreSequence != null)
        {
            _singleScoreSequence.Kill(false);
        }

        _singleScoreSequence = DOTween.Sequence();
        Tween moveTween = EnableHorizontalTickAppearEffect(_singleScoreLabel.gameObject, _singleScoreLabelOriginPos);
        _singleScoreSequence.Append(moveTween);

        Tween tween = DOTween.To(() => _singleScoreLabel.alpha, x => _singleScoreLabel.alpha = x, 0.0f, 0.5f).SetDelay(2.0f);
        _singleScoreSequence.Append(tween);
        _singleScoreSequence.SetUpdate(true);

        _singleScoreSequence.OnComplete ( ()=>
        {
            _singleScoreSequence = null;
        });
    }

    public void SetCombo (int combo)
    {
        // A combo of 0 hides the label; otherwise its running tweens are killed so the slide-in
        // restarts from the offset position on every hit.
        if (combo == 0)
        {
            _comboLabel.gameObject.SetActive(false);
        }
        else
        {
            _comboLabel.text = string.Format("{0} Combo" , combo);

            if(DOTween.IsTweening(_comboLabel.gameObject.transform))
            {
                _comboLabel.gameObject.transform.DOKill(false);
            }

            EnableHorizontalTickAppearEffect(_comboLabel.gameObject, _comboLabelOriginPos);
        }
    }

    /// <summary>
    /// Activates the target, puts it 0.1 world units left of originPos and slides it back over 0.2
    /// s on unscaled time. The tween is returned so SetSingleScoreText can chain it; SetCombo
    /// ignores it.
    /// </summary>
    private Tween EnableHorizontalTickAppearEffect(GameObject target, Vector3 originPos)
    {
        target.SetActive(true);

        Vector3 overPos     = originPos;
        overPos.x          -= 0.1f;
        target.transform.position   = overPos;

        Tween tween = target.transform.DOMoveX(originPos.x, 0.2f);
        tween.SetUpdate(true);
        return tween;
    }

    /// <summary>
    /// 크레이지콤보 사용 중 종료 효과를 출력합니다
    /// </summary>
    public void DisableCrazyCombo()
    {
        // A previous close effect is killed first so two collapse tweens do not run together; the
        // box collapses vertically to zero over 0.5 s on unscaled time, then is deactivated and
        // the field cleared.
        if( _crazyComboCloseEffectTween != null)
        {
            _crazyComboCloseEffectTween.Kill(false);
            _crazyComboCloseEffectTween = null;
        }

        _crazyComboCloseEffectTween = _crazyCombo.transform.DOScaleY(0.0f, 0.5f);
        _crazyComboCloseEffectTween.OnComplete(()=>
        {
            _crazyCombo.SetActive(false);
            _crazyComboCloseEffectTween = null;
        });

        _crazyComboCloseEffectTween.SetUpdate(true);
    }

    public void SetCrazyCombo(int combo, int oldCombo, float multiplier)
    {
        // An unchanged combo count replays no effect.
        if (combo == oldCombo)
        {
            return;
        }

        // 크레이지콤보 사용 중 종료 효과 취소
        if( _crazyComboCloseEffectTween != null)
        {
            _crazyComboCloseEffectTween.Kill(false);
            _crazyComboCloseEffectTween = null;
        }

        // Scale is reset to one because a cancelled close effect may have left the box partly
        // collapsed.
        _crazyCombo.transform.localScale = Vector3.one;

        _crazyCombo.SetActive(true);

        // The ghost sprite shrinks from triple size to normal over 0.3 s on unscaled time and is
        // hidden when it lands.
        _crazyGhostSprite.gameObject.SetActive(true);
        _crazyGhostSprite.transform.SetLocalScale(3.0f);
        Tween ghostTween = _crazyGhostSprite.transform.DOScale(1.0f, 0.3f).SetEase(Ease.Linear);
        ghostTween.SetUpdate(true);
        ghostTween.OnComplete(() => _crazyGhostSprite.gameObject.SetActive(false));

        SetCrazyMultiplierLabel(multiplier);

        // A running countdown restarts from full; otherwise a new one is built whose getter
        // returns the constant 1, so it drives the bar from 1 to 0 linearly over the character's
        // CRAZYCOMBO_TIME status value.
        if( _crazyProgressTween.IsPlaying())
        {
            _crazyProgressTween.Restart();
        }
        else
        {
            float usingTime = NsSingletonManaged<NsMyInfo>.instance.characterObject.GetStatusValue(StatusType.CRAZYCOMBO_TIME);
            _crazyProgressTween.Set(DOTween.To(() => 1.0f, x => _crazyTimeProgress.value = x, 0.0f, usingTime), false);
            _crazyProgressTween.tween.SetEase(Ease.Linear);
        }
    }

    public void SetRestartCrazyProgress()
    {
        _crazyProgressTween.Restart();
    }

    /// <summary>
    /// Shows the multiplier as "x" plus its default float text, so 1.5 gives "x1.5", and shrinks
    /// the label from triple size to normal over 0.5 s unscaled.
    /// </summary>
    public void SetCrazyMultiplierLabel(float value)
    {
        _crazyMultiplierLabel.text = string.Format("x{0}" , value);

        _crazyMultiplierLabel.transform.SetLocalScale(3.0f);
        Tween scaleTween = _crazyMultiplierLabel.transform.DOScale(1.0f, 0.5f);
        scaleTween.SetUpdate(true);

    }

    /// <summary>
    /// Starts a coroutine that eases the bar toward rate; a rate of 1 or more also starts the
    /// random colour flicker and keeps its handle for SetFeverEnd.
    /// </summary>
    public void SetFeverProgress(float rate)
    {
        NsCoroutine.RunCoroutine(CoroutineFeverProgress(rate), "psu");

        if (rate >= 1.0f)
        {
            _feverGaugeColorCoroutine = NsCoroutine.RunCoroutine(CoroutineFeverBarColorRandom(), "psu");
        }
    }

    /// <summary>
    /// The banner enters from x = 3 to 0 over 0.5 s, squashes its X scale to 0 and springs back
    /// with an InBounce ease, then starts an endless pulse between its original X scale minus 0.05
    /// and the original. DOScale with one float sets all three axes, so the pulse uses the X scale
    /// for the whole banner; the pulse handle is kept for SetFeverEnd and OnDestroy.
    /// </summary>
    public void SetFeverBegin()
    {
        _feverLabelEffect.SetActive(true);
        _feverLabelEffect.transform.SetPositionX(3.0f);

        float originScale = _feverLabelEffect.transform.localScale.x;

        Sequence sequence = DOTween.Sequence();

        Tween tween = _feverLabelEffect.transform.DOMoveX(0.0f, 0.5f);
        sequence.Append(tween);

        tween = _feverLabelEffect.transform.DOScaleX(0.0f, 0.2f);
        sequence.Append(tween);

        tween = _feverLabelEffect.transform.DOScaleX(originScale, 0.2f);
        tween.SetEase(Ease.InBounce);
        sequence.Append(tween);

        sequence.SetUpdate(true);
        sequence.OnComplete(()=>
        {
            _feverScaleLoopTween = DOTween.Sequence();
            _feverScaleLoopTween.Append(_feverLabelEffect.transform.DOScale(originScale - 0.05f , 0.5f));
            _feverScaleLoopTween.Append(_feverLabelEffect.transform.DOScale(originScale, 0.5f));
            _feverScaleLoopTween.SetLoops(-1);
            _feverScaleLoopTween.SetUpdate(true);
            _feverScaleLoopTween.SetEase(Ease.Linear);
        });
    }

    /// <summary>
    /// Slides the banner out to x = -2.5 over 0.5 s on scaled time, then hides it and kills the
    /// pulse. Meanwhile the flicker coroutine is stopped, the bar turns white and drains to zero.
    /// </summary>
    public void SetFeverEnd()
    {
        Tween tween = _feverLabelEffect.transform.DOMoveX(-2.5f, 0.5f);
        tween.OnComplete(() =>
        {
            _feverLabelEffect.SetActive(false);
			_feverScaleLoopTween.Kill(false);
			_feverScaleLoopTween = null;
        });

        NsCoroutine.KillCoroutine(_feverGaugeColorCoroutine);
        _feverGaugeColorCoroutine = null;

        _feverBar.color = Color.white;
        NsCoroutine.RunCoroutine(CoroutineFeverBarShrinking(), "psu");
    }

    /// <summary>
    /// Eases the fever gauge toward a target on unscaled time.
    /// </summary>
    private IEnumerator<float> CoroutineFeverProgress(float to)
    {
        float time      = 0.0f;
        float from      = 0.0f;
        // Targets above 1 are clamped, so the gauge stops at full.
        to              = to > 1.0f ? 1.0f : to;

        while (true)
        {
            // from is re-read from the bar each frame, so the lerp chases the target with a
            // growing factor; at 1 s Lerp returns the target and the next check stops. Example 0
            // to 0.5: the first frame uses factor 0 and changes nothing, later frames close the
            // remaining gap faster.
            from                = _feverProgress.value;
            _feverProgress.value = Mathf.Lerp(from , to , time / 1.0f);

            // A falling or unchanged target makes to - from 0.01 or less on the first frame, so
            // the bar snaps to it with no easing.
            if( (to - from) <= 0.01f)
            {
                _feverProgress.value = to;
                break;
            }

            time                += Time.unscaledDeltaTime;

            yield return 0;
        }
    }

    /// <summary>
    /// Drains the bar linearly from full to empty over 1 s of unscaled time, starting from 1
    /// whatever its current value.
    /// </summary>
    private IEnumerator<float> CoroutineFeverBarShrinking()
    {
        float time = 0.0f;
        
        while (true)
        {
            _feverProgress.value = Mathf.Lerp(1.0f, 0.0f, time / 1.0f);

            if (time / 1.0f >= 1.0f)
            {
                break;
            }

            time += Time.unscaledDeltaTime;

            yield return 0;
        }
    }

    /// <summary>
    /// Picks a random colour with hue 0.7 to 1.0 about every 0.05 s. It uses scaled Time.deltaTime,
    /// so the flicker stops while the game is paused, and it runs until SetFeverEnd kills it.
    /// </summary>
    private IEnumerator<float> CoroutineFeverBarColorRandom()
    {
        float time = 0.0f;
        
        while (true)
        {
            time += Time.deltaTime;

            if (time > 0.05f)
            {
                _feverBar.color = UnityEngine.Random.ColorHSV(0.7f, 1.0f);
                time            = 0;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// 전체화면 텍스처 깜빡임 효과 사용
    /// </summary>
    public void EnableFullscreenTextureBlink(Color color, float time, int numRepeat)
    {
        // Each fade takes half of time, so one flash in and out lasts time seconds; the colour's
        // alpha is the peak.
        _fullscreenTexture.gameObject.SetActive(true);
        _fullscreenTexture.color = color;
        NsCoroutine.RunCoroutine(CoroutineTextureAlphaBlink(0.0f, color.a, time * 0.5f, numRepeat), "psu");
    }

    /// <summary>
    /// One fade of the blink texture from fromAlpha to targetAlpha.
    /// </summary>
    private IEnumerator<float> CoroutineTextureAlphaBlink(float fromAlpha, float targetAlpha, float time, int numRepeat)
    {
        float currentAlpha  = 0.0f;
        float currentTime   = 0.0f;

        Color color     = _fullscreenTexture.color;
        bool isEnd      = false;
        while (true)
        {
            // Unscaled time keeps the blink running during slow motion or pause; the last step is
            // forced to the exact target before leaving the loop.
            currentTime     += Time.unscaledDeltaTime;
            float rate      = (currentTime / time);
            currentAlpha    = Mathf.Lerp(fromAlpha, targetAlpha, rate);
            if (rate >= 1.0f)
            {
                currentAlpha    = targetAlpha;
                isEnd           = true;
            }

            color.a                 = currentAlpha;
            _fullscreenTexture.color  = color;

            if (isEnd)
            {
                break;
            }

            yield return 0;
        }

        // After each fade a fresh copy starts with the two alphas swapped. Only finished fade-outs
        // (target 0) count: numRepeat is decremented, and at 0 the chain stops. Example alpha 0.6,
        // numRepeat 1: in, out (1 becomes 0), in, out (stop), so numRepeat + 1 flashes; the
        // texture stays active at alpha 0 afterwards.
        bool isContinue     = true;
        if (targetAlpha == 0.0f)
        {
            if (0 < numRepeat)
            {
                --numRepeat;
            }
            else
            {
                isContinue = false;
            }
        }

        if (isContinue)
        {
            NsCoroutine.RunCoroutine(CoroutineTextureAlphaBlink(targetAlpha, fromAlpha, time, numRepeat), "psu");
        }
    }

    /// <summary>
    /// Stage clear shows the stage result backdrop as well as the score panel; EnableScoreResult
    /// alone shows only the score panel.
    /// </summary>
    public void EnableStageClearResult (int score , int maxCombo , int maxCrazyCombo , int coin , int bossCommandScore , int stageClearScore)
    {
        _stageResult.SetActive(true);
        EnableScoreResult(score, maxCombo, maxCrazyCombo, coin, bossCommandScore, stageClearScore);
    }

    public void EnableScoreResult (int score , int maxCombo , int maxCrazyCombo , int coin , int bossCommandScore , int stageClearScore)
    {
        _scoreResult.SetActive(true);
        NsCoroutine.RunCoroutine(CoroutineResultScreen(score, maxCombo, maxCrazyCombo, coin, bossCommandScore, stageClearScore, 0.2f), "psu");
    }

    private IEnumerator<float> CoroutineResultScreen (int score , int maxCombo , int maxCrazyCombo , int coin , int bossCommandScore , int stageClearScore , float labelDelayTime)
    {
        // All texts are filled first with the labels hidden, then revealed one per labelDelayTime:
        // max combo, max crazy combo, coins, boss command score, stage clear score and last the
        // total. With the 0.2 s delay from EnableScoreResult the total appears after 1.2 s.
        _maxComboLabel.text = maxCombo.ToString();
        _maxComboLabel.enabled = false;

        _maxCrazyComboLabel.text = maxCrazyCombo.ToString();
        _maxCrazyComboLabel.enabled = false;

        _aquiredCoinsLabel.text = coin.ToString();
        _aquiredCoinsLabel.enabled = false;

        _totalScoreLabel.text = score.ToString();
        _totalScoreLabel.enabled = false;

        _bossCommandScoreLabel.text = bossCommandScore.ToString();
        _bossCommandScoreLabel.enabled = false;

        _stageClearScoreLabel.text = stageClearScore.ToString();
        _stageClearScoreLabel.enabled = false;

        yield return NsCoroutine.WaitForSeconds(labelDelayTime);
        _maxComboLabel.enabled = true;

        yield return NsCoroutine.WaitForSeconds(labelDelayTime);
        _maxCrazyComboLabel.enabled = true;

        yield return NsCoroutine.WaitForSeconds(labelDelayTime);
        _aquiredCoinsLabel.enabled = true;

        yield return NsCoroutine.WaitForSeconds(labelDelayTime);
        _bossCommandScoreLabel.enabled = true;

        yield return NsCoroutine.WaitForSeconds(labelDelayTime);
        _stageClearScoreLabel.enabled = true;

        yield return NsCoroutine.WaitForSeconds(labelDelayTime);
        _totalScoreLabel.enabled = true;

    }

    /// <summary>
    /// Also hides the pause button object so it is not shown over the result screens.
    /// </summary>
    public void DisableStageResult ()
    {
        _stageResult.SetActive(false);
        _scoreResult.SetActive(false);
        _pauseButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// numStage is zero-based for display, so 0 shows "Stage 1". The label fades in over alphaTime,
    /// stays for stayTime and fades out over alphaTime; it stays active at alpha 0.
    /// </summary>
    public void EnableStageEntryEffect (int numStage , float alphaTime , float stayTime)
    {
        _stageNumLabel.gameObject.SetActive(true);
        _stageNumLabel.text = string.Format("Stage {0}" , numStage + 1);
        NsCoroutine.RunCoroutine(CoroutineStageEntry(alphaTime, stayTime), "psu");
    }

    private IEnumerator<float> CoroutineStageEntry (float alphaTime , float stayTime)
    {
        _stageNumLabel.alpha = 0.0f;
        DOTween.ToAlpha(() => _stageNumLabel.color, x => _stageNumLabel.color = x, 1.0f, alphaTime);
        yield return NsCoroutine.WaitForSeconds(alphaTime + stayTime);
        DOTween.ToAlpha(() => _stageNumLabel.color, x => _stageNumLabel.color = x, 0.0f, alphaTime);
    }

    /// <summary>
    /// 회피 가능 시 UI 출력
    /// </summary>
    /// <param name="showTime">UI 노출 시간</param>
    /// <param name="worldPosition">UI 위치</param>
    public void EnableEvadeEffect(float showTime, Vector3 worldPosition)
    {
        // An evade popup replaces a too-late popup that is still showing.
        if( _currentHeadLabel == _tooLateTimingLabel)
        {
            _tooLateTimingLabel.gameObject.SetActive(false);
        }

        NsCoroutine.RunCoroutine(CoroutineHeadLabelPopupNFadeOut(_evadeLabel, worldPosition, showTime), "psu");
    }

    /// <summary>
    /// 기회 공격 시 UI 출력
    /// </summary>
    /// <param name="showTime">UI 노출 시간</param>
    /// <param name="worldPosition">UI 위치</param>
    public void EnableOpportunityAttackEffect(float showTime, Vector3 worldPosition)
    {
        NsCoroutine.RunCoroutine(CoroutineHeadLabelPopupNFadeOut(_opportunityAttackLabel, worldPosition, showTime), "psu");
    }

    /// <summary>
    /// 브레이크 공격 시 UI 출력
    /// </summary>
    /// <param name="showTime">UI 노출 시간</param>
    /// <param name="worldPosition">UI 위치</param>
    public void EnableBreakAttackEffect(float showTime, Vector3 worldPosition)
    {
        NsCoroutine.RunCoroutine(CoroutineHeadLabelPopupNFadeOut(_breakAttackLabel, worldPosition, showTime), "psu");
    }

    /// <summary>
    /// 헤드 UI 가시화.
    /// </summary>
    /// <param name="target">대상 UI</param>
    /// <param name="target3dPos">대상 3D 위치</param>
    /// <param name="playTime">실행시간</param>
    /// <returns>코루틴</returns>
    private IEnumerator<float> CoroutineHeadLabelPopupNFadeOut(UILabel target, Vector3 target3dPos, float playTime)
    {
        // Restarts the popup: kills tweens on the label, converts the world position to UI space
        // through the current game camera and _uiCamera, and raises it by 0.5 if another head
        // label is up or 0.7 otherwise, over 0.2 s. The scale grows from 0 with a bounce over
        // playTime; after playTime unscaled seconds the label fades over 0.2 s and is hidden.
        if( DOTween.IsTweening(target.gameObject.transform)){
            target.gameObject.transform.DOKill(false);
        }

        target.gameObject.SetActive(true);

        target.alpha = 1.0f;
        target.transform.localScale = Vector3.one;
        target.transform.position = NGUIMath.WorldToLocalPoint(target3dPos, NsSingletonBehaviour<NsCameraManager>.instance.currCamera.unityCamera, _uiCamera, null);
        
        float targetY = (null != _currentHeadLabel) ? target.transform.position.y + 0.5f : target.transform.position.y + 0.7f;

        var ytween = target.gameObject.transform.DOMoveY(targetY , 0.2f);
        ytween.SetUpdate(true);

        target.gameObject.transform.localScale = Vector3.zero;
        DG.Tweening.Tweener tweenScale =  target.gameObject.transform.DOScale(Vector3.one, playTime).SetEase(Ease.OutBounce);
        tweenScale.SetUpdate(true);

        // Marking this label current lets EnableEvadeEffect and EnableFailedTimingResultEffect
        // pick a winner.
        _currentHeadLabel = target;
        yield return NsCoroutine.WaitForSecondsUnscaled(playTime);
        DG.Tweening.Tweener tweenAlpha = DOTween.ToAlpha(() => target.color, color => target.color = color, 0.0f, 0.2f);
        tweenAlpha.SetUpdate(true);

        yield return NsCoroutine.WaitForSecondsUnscaled(0.2f);
        target.gameObject.SetActive(false);
        // Cleared when this popup ends, whichever label is current at that moment.
        _currentHeadLabel = null;
    }

    /// <summary>
    /// 보스 커맨드 인트로 출력
    /// 화면 좌측으로 이동 후 대기하여 정해진 시간에 화면 밖으로 이동
    /// </summary>
    /// <param name="playTime">인트로 지속 시간</param>
    public void EnableBossCommandIntro(float playTime)
    {
        // The intro slides in for brightTime, waits remainTime and slides out for brightTime.
        // Example playTime 2: remainTime = 2 - 0.4 - 0.1 = 1.5, so the whole run takes 1.9 s and
        // ends 0.1 s early.
        const float brightTime = 0.2f;
        float remainTime = playTime - brightTime * 2.0f - 0.1f;

        _bossCommandIntro.transform.SetPositionX(3.0f);
        _bossCommandIntro.SetActive(true);

        Sequence sequence = DOTween.Sequence();

        Tween tween = _bossCommandIntro.transform.DOMoveX(0.0f, brightTime);
        sequence.Append(tween);

        tween = _bossCommandIntro.transform.DOMoveX(-3.0f, brightTime).SetDelay(remainTime);
        sequence.Append(tween);

        sequence.SetUpdate(true);
        sequence.OnComplete(() =>
        {
            _bossCommandIntro.SetActive(false);
        });
    }

    /// <summary>
    /// 보스 커맨드 모드 출력
    /// </summary>
    /// <param name="script">보스커맨드 설정 스크립트</param>
    public void EnableBossCommandMode(NsBossCommandScript script)
    {
        // The destination is the mover's current local position plus the bar width, so
        // EnableBossCommandBar must already have placed it at the left end (minus half the width)
        // for it to finish at the right end. It moves linearly over script.playTime on unscaled
        // time, and on arrival OnBossCommandTimeOver clears the field.
        UISprite bar = FFNGUIUtil.FindUI<UISprite>(_bossCommand.transform, "BackBar");
        UISprite mover = FFNGUIUtil.FindUI<UISprite>(_bossCommand.transform, "Mover");
        Vector3 destination = mover.transform.localPosition;
        destination.x += bar.width;

        _bossCommandMoverTween = DOTween.To(() => mover.transform.localPosition, x => mover.transform.localPosition = x, destination, script.playTime);
        _bossCommandMoverTween.SetEase(Ease.Linear);
        _bossCommandMoverTween.SetUpdate(true);
        _bossCommandMoverTween.OnComplete(OnBossCommandTimeOver);
    }

    /// <summary>
    /// 보스 커맨드 바 출력
    /// </summary>
    /// <param name="script">보스커맨드 설정 스크립트</param>
    /// <param name="showTime">보스커맨드 출력 시간</param>
    public void EnableBossCommandBar(NsBossCommandScript script, float showTime)
    {
        _bossCommand.gameObject.SetActive(true);
        _bossCommand.alpha = 1.0f;

        UISprite bar = FFNGUIUtil.FindUI<UISprite>(_bossCommand.transform, "BackBar");
        int barWidth = bar.width;
        // Bar coordinates run from -halfWidth to +halfWidth around the bar's centre.
        float halfWidth = barWidth * 0.5f;
        
        UISprite mover = FFNGUIUtil.FindUI<UISprite>(_bossCommand.transform, "Mover");
        mover.transform.SetLocalPositionX(-halfWidth);

        mover.transform.localScale = Vector3.zero;
        Sequence sequence = DOTween.Sequence();
        // The mover pops from zero to 1.5 with an elastic ease, then settles to 1.
        sequence.Append(mover.transform.DOScale(1.5f, 0.8f).SetEase(Ease.OutElastic));
        sequence.Append(mover.transform.DOScale(1.0f, 0.2f));
        sequence.SetUpdate(true);

        for (int i = 0 ; i < _bossCommandJudgeSprites.Length ; ++i)
        {
            UISprite judge = _bossCommandJudgeSprites[i];
            _bossCommandSuccessSprite[i].gameObject.SetActive(false);
            _bossCommandSuccessLabel.gameObject.SetActive(false);
            // Windows beyond the script's timesInfo count are hidden; entries past the fifth have
            // no sprite and are not shown.
            if (i >= script.timesInfo.Count)
            {
                judge.gameObject.SetActive(false);
                continue;
            }
            NsBossCommandScript.NsTimeSet timeSet   = script.timesInfo[i];
            judge.color                             = Color.white;
            judge.gameObject.SetActive(true);
            // Each window maps its begin and end times onto the bar as fractions of playTime.
            // Example barWidth 400, playTime 4, window 1 to 2 s: rates 0.25 and 0.5, width 100,
            // centre 400 * 0.25 - 200 + 50 = -50, so it spans -100 to 0.
            float beginRate     = timeSet.beginTime / script.playTime;
            float endRate       = timeSet.endTime / script.playTime;
            judge.width          = (int)(barWidth * (endRate - beginRate));
            judge.transform.SetLocalPositionX(barWidth * beginRate - halfWidth + judge.width * 0.5f);
        }
    }

    /// <summary>
    /// Marks the command as over so IsBossCommand returns false and GetCurrentBossCommandTime
    /// returns 0.
    /// </summary>
    private void OnBossCommandTimeOver()
    {
        _bossCommandMoverTween = null;
    }

    /// <summary>
    /// 보스 커맨드 모드 비활성화
    /// </summary>
    /// <param name="time">종료 시간</param>
    /// <param name="isSuccess">성공 여부</param>
    public void DisableBossCommand(float time, bool isSuccess)
    {
        // A failed command shakes the panel for 0.2 s while the fade runs alongside over time
        // minus 0.2 (1 s gives 0.8 s) and then deactivates the panel. The mover tween is killed so
        // IsBossCommand turns false at once.
        const float shakingTime = 0.2f;
        float fadeTime = time - shakingTime;
        Tween tween = null;
        if (false == isSuccess)
        {
            tween = DOTween.Shake(() => _bossCommand.transform.localPosition, x => _bossCommand.transform.localPosition = x, shakingTime, Vector3.one * 25.0f, 50, 90.0f, true);
        }

        tween = DOTween.To(() => _bossCommand.alpha, x => _bossCommand.alpha = x, 0.0f, fadeTime);
        tween.OnComplete(() =>
        {
            _bossCommand.gameObject.SetActive(false);
        });

        if (null != _bossCommandMoverTween)
        {
            _bossCommandMoverTween.Kill(false);
            _bossCommandMoverTween = null;
        }
    }

    /// <summary>
    /// 보스 커맨드 진행 시간 반환
    /// </summary>
    public float GetCurrentBossCommandTime()
    {
        // Seconds the mover has run, on the same scale as the playTime given to
        // EnableBossCommandMode; 0 when no command is active.
        if (null == _bossCommandMoverTween || false == _bossCommandMoverTween.IsActive())
        {
            return 0.0f;
        }

        return _bossCommandMoverTween.Elapsed(true);
    }

    /// <summary>
    /// 보스커맨드 타이밍 판정.
    /// </summary>
    /// <param name="index">주시칸 인덱스</param>
    /// <param name="isSuccess">판정</param>
    public void SetBossCommandJudge(int index, bool isSuccess)
    {
        // Only windows shown by EnableBossCommandBar react. The colour changes at once to green or
        // red; a success also pulses the window to double size and back over 0.2 s, then drops the
        // OK mark onto it from triple size.
        if( _bossCommandJudgeSprites[ index].gameObject.activeSelf)
        {
            if( isSuccess)
            {
                Sequence seq = DOTween.Sequence();
                Tween tw = _bossCommandJudgeSprites[ index].transform.DOScale( new Vector3( 2.0f, 2.0f, 2.0f ), 0.1f);
                seq.Append(tw);
                tw = _bossCommandJudgeSprites[index].transform.DOScale(Vector3.one, 0.1f);
                seq.Append(tw);

                seq.SetUpdate(true);

                seq.OnComplete( ()=>
                {
                    _bossCommandSuccessSprite[ index].gameObject.SetActive(true);
                    _bossCommandSuccessSprite[ index].transform.position = _bossCommandJudgeSprites[index].transform.position;
                    _bossCommandSuccessSprite[ index].transform.SetLocalScale(3.0f);
                    _bossCommandSuccessSprite[index].transform.DOScale(Vector3.one, 0.2f).SetUpdate(true);
                });
               
            }

            _bossCommandJudgeSprites[index].color = (true == isSuccess) ? Color.green : Color.red;
        }
        
    }

    public void SetBossCommandSuccess()
    {
        _bossCommandSuccessLabel.gameObject.SetActive(true);
        _bossCommandSuccessLabel.transform.localScale = Vector3.zero;
        Tween tween = _bossCommandSuccessLabel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InBounce);
        tween.SetUpdate(true);
    }

    /// <summary>
    /// True from EnableBossCommandMode until the mover finishes or DisableBossCommand runs.
    /// </summary>
    public bool IsBossCommand()
    {
        return (null == _bossCommandMoverTween) ? false : true;
    }

    public void SetSkillCooltime (float time , float maxTime)
    {
        NsCoroutine.RunCoroutine(CoroutineSkillCooltime(time, maxTime), "psu");
    }

    /// <summary>
    /// Disables the skill button and counts time down on scaled Time.deltaTime, so the cooldown
    /// freezes during pause. The fill shows remaining / maxTime, so 10 of 10 seconds after 4 s
    /// shows 0.6; at zero the fill clears and the button is enabled again.
    /// </summary>
    private IEnumerator<float> CoroutineSkillCooltime (float time , float maxTime)
    {
        _skillButton.isEnabled = false;
        _skillCooltimeSprite.fillAmount = 1.0f;

        while (true)
        {
            time -= Time.deltaTime;
            if (0.0f >= time)
            {
                _skillCooltimeSprite.fillAmount = 0.0f;
                _skillButton.isEnabled = true;
                yield break;
            }

            _skillCooltimeSprite.fillAmount = time / maxTime;

            yield return 0;
        }
    }

    /// <summary>
    /// Places the notice up and to the right of the character (+0.3 x, +0.5 y) and pops it to
    /// double size with a bounce on unscaled time. The follow coroutine is started only if none is
    /// running, so repeated calls reuse it.
    /// </summary>
    public void EnableTimingNotice(NsCharacterObject targetChar)
    {
        _timingNoticeSprite.gameObject.SetActive(true);
        _timingNoticeSprite.transform.position = NGUIMath.WorldToLocalPoint(targetChar.position, NsSingletonBehaviour<NsCameraManager>.instance.currCamera.unityCamera, _uiCamera, null);
        _timingNoticeSprite.transform.AddPositionY(0.5f);
        _timingNoticeSprite.transform.AddPositionX(0.3f);
        _timingNoticeSprite.gameObject.transform.localScale = Vector3.one;

        if (DOTween.IsTweening(_timingNoticeSprite.gameObject.transform))
        {
            _timingNoticeSprite.gameObject.transform.DOKill(false);
        }

        DG.Tweening.Tweener tween = _timingNoticeSprite.gameObject.transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.2f).SetEase(Ease.OutBounce);
        tween.SetUpdate(true);

        if (null == _coroutineTimingNoticePosUpdator)
        {
            _coroutineTimingNoticePosUpdator = NsCoroutine.RunCoroutine(CoroutineUIPositionUpdator(targetChar, _timingNoticeSprite.gameObject, 0.3f, 0.5f), "psu");
        }
    }

    /// <summary>
    /// Stops the follow coroutine and hides the sprite; the handle is nulled so the next
    /// EnableTimingNotice starts a new one.
    /// </summary>
    public void DisableTimingNotice()
    {
        if (null != _coroutineTimingNoticePosUpdator)
        {
            NsCoroutine.KillCoroutine(_coroutineTimingNoticePosUpdator);
        }

        _coroutineTimingNoticePosUpdator = null;

        _timingNoticeSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// The blocked sprite blinks between alpha 1 and 0, 0.3 s each way, looping on scaled time; an
    /// earlier loop is killed so only one runs. It follows the character 0.2 above its screen
    /// position.
    /// </summary>
    public void EnableBlocked (NsCharacterObject targetChar)
    {
        _blockedSprite.gameObject.SetActive(true);
        _blockedSprite.alpha = 1.0f;

        if (null != _blockedSpriteLoopTween)
        {
            _blockedSpriteLoopTween.Kill(false);
        }

        _blockedSpriteLoopTween = DOTween.Sequence();

        Tween tween = DOTween.To(() => _blockedSprite.alpha, x => _blockedSprite.alpha = x, 0.0f, 0.3f);
        _blockedSpriteLoopTween.Append(tween);

        tween = DOTween.To(() => _blockedSprite.alpha, x => _blockedSprite.alpha = x, 1.0f, 0.3f);
        _blockedSpriteLoopTween.Append(tween);

        _blockedSpriteLoopTween.SetLoops(-1);

        if (null == _coroutineBlockuiPosUpdator)
        {
            _coroutineBlockuiPosUpdator = NsCoroutine.RunCoroutine(CoroutineUIPositionUpdator(targetChar, _blockedSprite.gameObject,0.0f, 0.2f), "psu");
        }
    }

    /// <summary>
    /// The camera is read once when the coroutine starts. The character is held through a
    /// WeakReference and the loop stops when that reference's target is null; otherwise it runs
    /// until the matching Disable method kills it. Each frame the UI object is moved to the
    /// character's screen position plus the offsets.
    /// </summary>
    private IEnumerator<float> CoroutineUIPositionUpdator( NsCharacterObject targetChar, GameObject targetUI, float deltaX, float deltaY)
    {
        Camera cam = NsSingletonBehaviour<NsCameraManager>.instance.currCamera.unityCamera;

        System.WeakReference refChar = new System.WeakReference( targetChar);
        while( true)
        {
            NsCharacterObject charObj = (NsCharacterObject)refChar.Target;
            if( null == charObj)
            {
                break;
            }

            Vector3 pos = charObj.transform.position;
            targetUI.transform.position = NGUIMath.WorldToLocalPoint(pos, cam, _uiCamera, null);
            targetUI.transform.AddPositionY(deltaY);
            targetUI.transform.AddPositionX(deltaX);

            yield return 0;
        }
    }

    /// <summary>
    /// Kills the follow coroutine, hides the sprite and stops the blink loop if it is still
    /// playing.
    /// </summary>
    public void DisableBlocked ()
    {
        if (null != _coroutineBlockuiPosUpdator)
        {
            NsCoroutine.KillCoroutine(_coroutineBlockuiPosUpdator);
        }

        _coroutineBlockuiPosUpdator = null;

        _blockedSprite.gameObject.SetActive(false);

        if (null != _blockedSpriteLoopTween && _blockedSpriteLoopTween.IsPlaying())
        {
            _blockedSpriteLoopTween.Kill(false);
            _blockedSpriteLoopTween = null;
        }
    }

    /// <summary>
    /// Takes a coin from the object pool (nothing happens if none is returned), puts it under the
    /// UI root at the screen position of target3dPos and flies it to the hero anchor before showing
    /// the money popup.
    /// </summary>
    public void EnableCoinAppear(Vector3 target3dPos, float money)
    {
        GameObject coinDrop = NsSingletonManaged<NsClientObjectManager>.instance.AllocGameObject("Prefab/UI/2dCoinDrop");
        if (null == coinDrop)
        {
            return;
        }

        var coinPanel = coinDrop.GetComponent<UIPanel>();
        coinPanel.alpha = 1.0f;

        coinDrop.transform.SetParent(_uiRoot.gameObject.transform);
        coinDrop.transform.localScale = Vector3.one;
        coinDrop.transform.position = NGUIMath.WorldToLocalPoint(target3dPos, NsSingletonBehaviour<NsCameraManager>.instance.currCamera.unityCamera, _uiCamera, null);

        Vector3 orginPos = coinDrop.transform.position;

        const float accTime = 0.8f;
        const float upTime = accTime * 0.4f;

        Sequence moveSequance = DOTween.Sequence();

        // Half the coins first rise 0.7 and half dip 0.4, over 0.32 s (40% of 0.8 s); then they
        // ease to 0.3 above the start over the remaining 0.48 s.
        int randDir = UnityEngine.Random.Range(0, 2);
        float randHeight = (0 == randDir) ? 0.7f : -0.4f;

        Sequence verticalSeq = DOTween.Sequence();
        Tween verTween = coinDrop.transform.DOMoveY(orginPos.y + randHeight, upTime);
        verTween.SetEase(Ease.OutSine);
        verticalSeq.Append(verTween);

        verTween = coinDrop.transform.DOMoveY(orginPos.y + 0.3f, accTime - upTime);
        verTween.SetEase(Ease.OutSine);
        verticalSeq.Append(verTween);

        moveSequance.Append(verticalSeq);

        // Range with int bounds excludes 6, so one of the six eases for cases 0 to 5 is picked at
        // random for the horizontal move, giving coins different paths.
        int randAcc = UnityEngine.Random.Range(0, 6);
        Ease acc = Ease.InSine;
        switch (randAcc)
        {
            case 0:
                {
                    acc = Ease.InCirc;
                }
                break;
            case 1:
                {
                    acc = Ease.OutCirc;
                }
                break;
            case 2:
                {
                    acc = Ease.InCubic;
                }
                break;
            case 3:
                {
                    acc = Ease.InBack;
                }
                break;
            case 4:
                {
                    acc = Ease.OutCubic;
                }
                break;
            case 5:
                {
                    acc = Ease.OutQuart;
                }
                break;
        }

        Tween horTween = coinDrop.transform.DOMoveX(_centerOfHeroUIPosition.x, accTime);
        horTween.SetEase(acc);
        // Join runs the horizontal move alongside the vertical sequence for the same 0.8 s; the
        // 0.16 s fade then follows.
        moveSequance.Join(horTween);

        Tween tween = DOTween.To( () => coinPanel.alpha, x => coinPanel.alpha = x, 0.0f, accTime * 0.2f);
        moveSequance.Append(tween);


        // On arrival the coin sound plays, SetMoney shows the amount and the coin returns to the
        // pool under the same prefab path. These tweens run on scaled time.
        moveSequance.OnComplete(() =>
        {
            NsSingletonBehaviour<NsAudioManager>.instance.PlaySFX("Sound/Gold2" , 1.0f);
            SetMoney(money);
            NsSingletonManaged<NsClientObjectManager>.instance.DeallocGameObject("Prefab/UI/2dCoinDrop", coinDrop);
        });
    }

    /// <summary>
    /// Raising HP pops in each hidden pip below value with a 0.3 s delay per index: going from 2 to
    /// 4 starts index 2 at 0.6 s and index 3 at 0.9 s. Lowering HP shrinks shown pips at index
    /// value and above, from the top down, and hides each when its tween ends.
    /// </summary>
    public void SetCurrentHP (uint value, bool isIncrease)
    {
        if (isIncrease)
        {
            for (int i = 0; i < _hpSprites.Length ; ++i)
            {
                if (i < value)
                {
                    if (false == _hpSprites[i].gameObject.activeSelf)
                    {
                        _hpSprites[i].gameObject.SetActive(i < value);
                        _hpSprites[i].gameObject.transform.localScale = Vector3.zero;

                        Tween tween = _hpSprites[i].gameObject.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBounce);
                        tween.SetDelay(0.3f * i);
                    }
                }
            }
        }
        else
        {
            int count = 0;
            // Delays here count shrinking pips, not indexes. Example with five pips shown and
            // value 3: index 4 shrinks at once and index 3 after 0.3 s.
            for (int i = _hpSprites.Length - 1; i >= 0; --i)
            {
                if (i >= value)
                {
                    if (_hpSprites[i].gameObject.activeSelf)
                    {
                        GameObject spriteTemp = _hpSprites[i].gameObject;
                        Tween tween = spriteTemp.transform.DOScale(0.0f, 0.3f).SetEase(Ease.OutBounce);
                        tween.SetDelay(0.3f * count++);
                        tween.OnComplete(() =>
                        {
                            spriteTemp.SetActive(false);
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// 회피 타이밍 아님에 따른 FAIL UI 출력.
    /// </summary>
    /// <param name="heroPos">히어로 월드 좌표</param>
    /// <param name="showTime">UI가 화면에 보일 시간</param>
    public void EnableFailedTimingResultEffect (bool isTooEarly, Vector3 heroPos, float showTime)
    {
        // An evade popup that is still showing takes priority, so no timing failure appears over
        // it.
        if( _currentHeadLabel == _evadeLabel){
            return;
        }

        UILabel label = (true == isTooEarly) ? _tooEarlyTimingLabel : _tooLateTimingLabel;
        NsCoroutine.RunCoroutine(CoroutineHeadLabelPopupNFadeOut(label, heroPos, showTime), "psu");
    }

    /// <summary>
    /// 크레이지콤보 스킬 버튼 아이콘 출력
    /// </summary>
    /// <param name="atlasName">컬렉션 아틀라스에서 선택한 의뢰인 아이콘 이미지 파일명</param>
    public void SetSkillButtonIcon (string atlasName)
    {
        // atlasName is a sprite name set as the button's normal sprite; the button is shown as
        // well.
        _skillButton.gameObject.SetActive(true);
        _skillButton.normalSprite = atlasName;
    }

    public void DisableSkillButton ()
    {
        _skillButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// 올클리어 메시지 출력
    /// </summary>
    /// <param name="onEnd">메시지가 모두 출력되었을 때 실행할 액션</param>
    public void ShowAllClearScreen(System.Action onEnd)
    {
        // Fades the message in over 1 s, keeps it 3 s and fades it out over 1 s on scaled time,
        // then calls onEnd; the label stays active at alpha 0.
        _allClearLabel.gameObject.SetActive(true);
        _allClearLabel.alpha = 0.0f;

        Sequence seq = DOTween.Sequence();
        seq.Append(DOTween.ToAlpha(() => _allClearLabel.color, x => _allClearLabel.color = x, 1.0f, 1.0f));
        seq.Append(DOTween.ToAlpha(() => _allClearLabel.color, x => _allClearLabel.color = x, 0.0f, 1.0f).SetDelay(3.0f));
        seq.OnComplete(() =>
        {
            onEnd();
        });
    }

    /// <summary>
    /// CrazyCombo 스킬 사용 불가 메시지
    /// </summary>
    public void ShowErrorSkillUse()
    {
        // Shows the error for 1 s, then fades it over 0.5 s on unscaled time, so it also plays
        // while paused, and hides it.
        _skillUseErrorLabel.gameObject.SetActive(true);
        _skillUseErrorLabel.alpha = 1.0f;
        DOTween.ToAlpha(() => _skillUseErrorLabel.color, x => _skillUseErrorLabel.color = x, 0.0f, 0.5f).SetDelay(1.0f).SetUpdate(true).OnComplete(() =>
            {
                _skillUseErrorLabel.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// The title shows the completed text when the quest manager's CheckCurrent is true. Outside
    /// the pause screen the panel slides in from the y-mirrored position over 0.5 s, stays 2 s,
    /// slides back, then hides and returns to its origin; on the pause screen it stays until
    /// DisableQuestInfo.
    /// </summary>
    public void ShowQuestInfo(bool isPauseScreen)
    {
        _questCompleted.SetActive(true);
        var title = FFNGUIUtil.FindUI<UILabel>(_questCompleted.transform, "TitleLabel");
        title.text = (NsSingletonManaged<NsContinuousQuestManager>.instance.CheckCurrent()) ? Localization.Get("QuestCompleted") : Localization.Get("Quest");

        var content = FFNGUIUtil.FindUI<UILabel>(_questCompleted.transform, "ContentLabel");
        content.text = NsSingletonManaged<NsContinuousQuestManager>.instance.MakeContentString();

        if( false == isPauseScreen){
            Vector3 endPos = _questCompletionOriginPos;
            endPos.y = -endPos.y;
            _questCompleted.transform.localPosition = endPos;

            Sequence seq = DOTween.Sequence();

            Tween tween = DOTween.To( ()=> _questCompleted.transform.localPosition, x => _questCompleted.transform.localPosition = x, _questCompletionOriginPos, 0.5f);
            seq.Append(tween);

            tween = DOTween.To( ()=> _questCompleted.transform.localPosition, x => _questCompleted.transform.localPosition = x, endPos, 0.5f).SetDelay(2.0f);
            seq.Append(tween);

            seq.SetUpdate(true);
            seq.OnComplete( ()=>{
                _questCompleted.SetActive(false);
                _questCompleted.transform.localPosition = _questCompletionOriginPos;
            });
        }
    }

    /// <summary>
    /// Called by OnContinueButton to remove the panel shown on the pause screen.
    /// </summary>
    public void DisableQuestInfo()
    {
        _questCompleted.SetActive(false);
    }
}
