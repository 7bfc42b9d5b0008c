using UnityEngine;

/// <summary>
/// 스코어, 콤보 요소 관리 매니저
/// </summary>
public class NsScoreManager : NsSingletonManaged<NsScoreManager>
{
    #region 진행중인 스테이지, 스쿼드에 대한 스코어, 콤보 기록 변수
    /// <summary>
    /// Each value is held only as an encrypted byte array; every read decrypts and every write
    /// re-encrypts through the properties below.
    /// </summary>
    private byte[] _score;
    private byte[] _combo;
    private byte[] _crazyCombo;
    private byte[] _maxCombo;
    private byte[] _maxCrazyCombo;

    /// <summary>
    /// 피버게이지 사용이 가능한 상태인지를 체크하기 위한 포인트
    /// 단위는 점이 아닌 콤보로 한다 (이후 스코어로 계산)
    /// 사용한 이후에는 초기화한다.
    /// </summary>
    private byte[] _feverGaugePoint;

    /// <summary>
    /// 돈 체크. 이 수치를 스테이지 클리어 시 혹은 결과창에서 최종 계산한다.
    /// </summary>
    private byte[] _money;

    private byte[] _currentCrazyMultiply;
    private byte[] _currentCrazyTime;

    /// <summary>
    /// 평균 성공률
    /// 얻은 성공률(정확도)의 평균값을 의미
    /// </summary>
    private byte[] _averageAccuracy;
    private int _accuracyCount;
    #endregion
    
    public int score
    {
        get { return (int)NsSecurity.DecryptDESMemory(_score); }
        private set { _score = NsSecurity.EncryptDESMemory(value); }
    }

    public int combo
    {
        get { return (int)NsSecurity.DecryptDESMemory(_combo); }
        private set { _combo = NsSecurity.EncryptDESMemory(value); }
    }

    public int crazyCombo
    {
        get { return (int)NsSecurity.DecryptDESMemory(_crazyCombo); }
        private set { _crazyCombo = NsSecurity.EncryptDESMemory(value); }
    }

    public int maxCombo
    {
        get { return (int)NsSecurity.DecryptDESMemory(_maxCombo); }
        private set { _maxCombo = NsSecurity.EncryptDESMemory(value); }
    }

    public int maxCrazyCombo
    {
        get { return (int)NsSecurity.DecryptDESMemory(_maxCrazyCombo); }
        private set { _maxCrazyCombo = NsSecurity.EncryptDESMemory(value); }
    }

    private float feverGaugePoint
    {
        get { return (float)NsSecurity.DecryptDESMemory(_feverGaugePoint); }
        set { _feverGaugePoint = NsSecurity.EncryptDESMemory(value); }
    }

    public float feverGaugeRate
    {
        // Gauge points are on a 0–100 scale, so 50 points gives a rate of 0.5.
        get { return this.feverGaugePoint / 100f; }
    }

    public float money
    {
        get { return (float)NsSecurity.DecryptDESMemory(_money); }
        private set { _money = NsSecurity.EncryptDESMemory(value); }
    }

    public float currentCrazyMultiply
    {
        get { return (float)NsSecurity.DecryptDESMemory(_currentCrazyMultiply); }
        private set { _currentCrazyMultiply = NsSecurity.EncryptDESMemory(value); }
    }

    public float currentCrazyTime
    {
        get { return (float)NsSecurity.DecryptDESMemory(_currentCrazyTime); }
        private set { _currentCrazyTime = NsSecurity.EncryptDESMemory(value); }
    }

    public float averageAccuracy
    {
        get { return (float)NsSecurity.DecryptDESMemory(_averageAccuracy); }
        private set { _averageAccuracy = NsSecurity.EncryptDESMemory(value); }
    }

    #region for Tele Mode
    private System.Collections.Generic.IEnumerator<float> _crazyComboCoroutine;
    #endregion

    private System.Action _onCrazyTimeOver;
    private System.Action<float> _onChangedCrazyMultiplier;
    
    /// <summary>
    /// 클래스 파기
    /// </summary>
    public void Destroy()
    {
        // Stops a running crazy-combo timer so its end callback cannot fire after teardown.
        NsCoroutine.KillCoroutine(_crazyComboCoroutine);
    }

    /// <summary>
    /// 스코어 및 콤보 정보를 리셋
    /// </summary>
    public void Clear()
    {
        this.score = 0;
        this.combo = 0;
        this.crazyCombo = 0;
        this.maxCombo = 0;
        this.maxCrazyCombo = 0;
        this.feverGaugePoint = 0f;
        this.money = 0f;
        this.averageAccuracy = 0f;
        _accuracyCount = 0;

        _onCrazyTimeOver = null;
        _onChangedCrazyMultiplier = null;

        // Also stops a running timer, resets the crazy-combo state and drops the timer handle.
        NsCoroutine.KillCoroutine(_crazyComboCoroutine);
        this.OnEndCrazyCombo();
    }

    #region For Tele Mode
    #region Combo, Crazy combo
    public void AddCombo(NsTimingResultScript resultScript)
    {
        if(null == resultScript)
        {
            return;
        }

        // The multiplier is read at the count before this hit, so the first critical uses table
        // index 0.
        int craCombo = this.crazyCombo;

        if(resultScript.isSuccess && resultScript.isCritical)
        {
            // 크리티컬이 있을 때만 크레이지 콤보 타이머 갱신
            RestartCrazyComboTimer();

            float prevCraMulti = this.currentCrazyMultiply;
            int[] craTable = NsPlayConstant.instance.CrazyComboMultiplyTable;
            // Counts beyond the table keep using its last entry.
            int idx = (craCombo >= craTable.Length) ? (craTable.Length - 1) : craCombo;
            float currCraMulti = (float)craTable[idx];
            // Listeners are called only on an actual change in the multiplier, and before the new
            // value is stored.
            if(null != _onChangedCrazyMultiplier && prevCraMulti != currCraMulti)
            {
                _onChangedCrazyMultiplier(currCraMulti);
            }
            this.currentCrazyMultiply = currCraMulti;

            craCombo++;
        }

        // A result with zero combo breaks the chain and sets the combo to 0; otherwise its combo
        // is added to the running combo.
        int newComboValue = (0 != resultScript.combo) ? (this.combo + resultScript.combo) : 0;     // 일단 콤보가 있을 때에만 체크

        /* 현재 판에서의 최대콤보 갱신여부 체크 */
        int prevComboValue = this.maxCombo;
        // The maximum is compared before the new combo is stored, so a break to zero never lowers
        // it.
        this.maxCombo = (newComboValue > prevComboValue) ? newComboValue : prevComboValue;

        /* 현재 판에서의 최대 크레이지 콤보 갱신여부 체크 */
        this.maxCrazyCombo = (craCombo > this.maxCrazyCombo) ? craCombo : this.maxCrazyCombo;

        this.combo = newComboValue;
        this.crazyCombo = craCombo;
    }

    /// <summary>
    /// 크레이지 콤보 타이머 시간 종료시 실행할 액션 지정
    /// </summary>
    /// <param name="onEnd">종료시 액션</param>
    /// <param name="onChangeMultiplier">배수 변경시 액션</param>
    public void SetCrazyComboAction(System.Action onEnd, System.Action<float> onChangeMultiplier)
    {
        _onCrazyTimeOver = onEnd;
        _onChangedCrazyMultiplier = onChangeMultiplier;
    }

    /// <summary>
    /// 크레이지 콤보 타이머를 초기 설정시간에 맞게 재시작
    /// </summary>
    void RestartCrazyComboTimer()
    {
        // The time limit is read from the player's character status each time, so the timer always
        // restarts from the full duration.
        float limitTime = NsSingletonManaged<NsMyInfo>.instance.characterObject.GetStatusValue(StatusType.CRAZYCOMBO_TIME);
        NsCoroutine.KillCoroutine(_crazyComboCoroutine);
        _crazyComboCoroutine = NsCoroutine.RunCoroutine(this.CoroutineCrazyCombo(limitTime));
    }

    /// <summary>
    /// 크레이지 콤보 타이머가 시작이 되어있을 때, 타이머 시간을 초기화해준다.
    /// </summary>
    /// <returns>성공 여부 (크레이지 콤보 진행 중이면 true)</returns>
    public bool CheckResetCrazyComboTime()
    {
        // A null handle means no crazy combo is running, so the timer is not started here.
        if(null == _crazyComboCoroutine)
        {
            return false;
        }

        RestartCrazyComboTimer();

        return true;
    }

    private void OnEndCrazyCombo()
    {
        this.currentCrazyTime = 0f;
        this.currentCrazyMultiply = 1f;
        this.crazyCombo = 0;
        // Clearing the handle marks the crazy combo as inactive for CheckResetCrazyComboTime.
        _crazyComboCoroutine = null;
    }

    /// <summary>
    /// 크레이지 콤보 타이머 코루틴
    /// </summary>
    /// <param name="time">제한시간</param>
    private System.Collections.Generic.IEnumerator<float> CoroutineCrazyCombo(float time)
    {
        yield return NsCoroutine.WaitForSeconds(time);

        // State is reset before the callback, so the callback already sees a multiplier of 1 and a
        // crazy combo of 0.
        OnEndCrazyCombo();

        if (null != _onCrazyTimeOver)
        {
            _onCrazyTimeOver();
        }
    }
    #endregion
    #endregion

    #region For Transit
    public void AddNormalComboSimple()
    {
        int comboValue = this.combo;

        /* 현재 판에서의 최대콤보 갱신여부 체크 */
        int prevComboValue = this.maxCombo;

        comboValue++;

        this.maxCombo = (comboValue > prevComboValue) ? comboValue : prevComboValue;
        this.combo = comboValue;
    }

    /// <summary>
    /// 콤보 뜨는 등에 있어서 문제가 생겼을 때 강제로 콤보를 끊어준다.
    /// 뒷부분의 콤보를 획득할 때 처리로직에서 콤보 증가 이전에 강제로 초기화해주는 역할로 사용된다.
    /// </summary>
    public void CancelCombo()
    {
        this.combo = 0;
    }
    #endregion

    #region 스코어 관리, 피버게이지 및 크레이지 콤보 반환값 리턴, 초과 점수 반환
    /// <summary>
    /// 스코어 계산 및 누적
    /// <para>크레이지 콤보 배수를 반영하여 score를 계산하고 추가점수만 반영하여 리턴</para>
    /// </summary>
    /// <param name="accuracy">현재 바를 타격하고 성공상태일 때 성공 정확도 배수</param>
    /// <param name="baseMultiply">몬스터의 종류에 따른 배수, 기본NPC 1, 보스타입 2가산</param>
    /// <param name="isBoss">보스 타입인 경우</param>
    /// <param name="isFeverMode">피버모드 상태인 경우</param>
    /// <returns>1 item - resultScore : 계산된 스코어 값, 2 item - addScore : 배수로 추가된 스코어 값</returns>
    public NsTuple<int, int> AddScore(float accuracy, float baseMultiply, bool isBoss, bool isFeverMode)
    {
        // 평균 정확도 계산
        _accuracyCount++;
        this.averageAccuracy = this.averageAccuracy + (accuracy - this.averageAccuracy) / _accuracyCount;

        // 일단 콤보 배수를 제외한 스코어 계산
        float baseScore = ((isBoss) ? NsPlayConstant.instance.ScorePerBossNpc : NsPlayConstant.instance.ScorePerNormalNpc) * baseMultiply * accuracy;

        // 콤보 배수 반영해 계산
        float comboScore = baseScore + (baseScore * NsPlayConstant.instance.ScoreMultiplyByNormalCombo * this.combo);   // 기본 콤보 한 개당 보너스 제공

        // 크레이지 콤보 배수 반영하여 계산
        float feverScore = (comboScore) * this.currentCrazyMultiply;

        // With a multiplier of 1 this is 0, so only the part added by the crazy multiplier is
        // reported.
        float addScore = feverScore - comboScore;         // 초과획득 스코어

        int resultScore = Mathf.RoundToInt(feverScore);
        int additionalScore = Mathf.RoundToInt(addScore);

        // 점수 누적
        score += resultScore;

        // 튜플객체 할당
        NsTuple<int, int> scoreTuple = new NsTuple<int, int>(resultScore, additionalScore);

        return scoreTuple;
    }

    /// <summary>
    /// 스코어 계산 및 누적 (스킵용 오버로딩)
    /// </summary>
    /// <param name="addScore">누적값</param>
    public void AddScoreSimple(int addScore)
    {
        score += addScore;
    }

    /// <summary>
    /// 피버게이지 포인트 누적
    /// </summary>
    public void AddFeverGaugePoint()
    {
        int craCombo = this.crazyCombo;

        // Each crazy-combo step adds half a unit to the factor, so a crazy combo of 2 gives twice
        // the base score; the cast to uint drops the fraction.
        this.feverGaugePoint += (uint)(NsPlayConstant.instance.FeverComboScore * ((craCombo > 0) ? ( 1f + (float)craCombo * 0.5f ) : 1f));
    }

    /// <summary>
    /// 피버모드 발동 가능 여부 리턴
    /// </summary>
    /// <returns>가능여부</returns>
    public bool IsSatisfyFeverMode()
    {
        // Triggers at 100 points, the same scale that gives a rate of 1.0.
        return this.feverGaugePoint >= 100f;
    }

    /// <summary>
    /// 피버 점수의 강제 차감 (0으로 초기화)
    /// </summary>
    public void ClearFeverScore()
    {
        this.feverGaugePoint = 0f;
    }
    #endregion

    #region 점수 별 획득되는 돈 계산
    /// <summary>
    /// 몬스터 처치 시 획득되는 돈 계산
    /// </summary>
    /// <param name="statusMultiply">획득 돈에 대한 능력치 배율 (NsStatus.FinalStatus의 계산으로 부터 얻은 배율값)</param>
    /// <param name="difficulty">현재 층의 (사전)정의된 난이도(난이도 0은 없음, 1 부터 시작)</param>
    /// <param name="isBoss">보스 등급 몬스터인지 여부</param>
    /// <returns>플레이어가 해당 몬스터로 부터 획득하게 되는 돈 수치 반환</returns>
    public float AddMoney(float statusMultiply, float difficulty, bool isBoss)
    {
        // 기본 수치 계산(+ 레벨 난이도에 따른 추가지급 반영)
        float baseMoney = (isBoss) ? (NsPlayConstant.instance.MoneyPerBossNpc * difficulty) : (NsPlayConstant.instance.MoneyPerNormalNpc + difficulty - 1);

        // 능력치로 인한 배율 수치 계산
        float total = baseMoney + (baseMoney * statusMultiply);

        // 누적포인트에 획득했으므로 누적시킴
        this.money += total;

        // 획득하게 된 돈 수치 리턴
        return total;
    }
    #endregion

    #region 기타
    /// <summary>
    /// 콤보 관련 정보를 리턴. 이 값으로 업적 달성 여부를 체크.
    /// </summary>
    /// <param name="name">"Combo" or "CrazyCombo" or "Score" 중 하나여야 함</param>
    public int GetValueByString(string name)
    {
        // Returns the maximum values rather than the current ones; an unknown name gives 0.
        if (name == "Combo")
        {
            return this.maxCombo;
        }
        else if (name == "CrazyCombo")
        {
            return this.maxCrazyCombo;
        }
        else if (name == "Score")
        {
            return this.score;
        }

        return 0;
    }
    #endregion
}
