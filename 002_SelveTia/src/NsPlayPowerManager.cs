using UnityEngine;

/// <summary>
/// 플레이파워 관리 클래스
/// 플레이파워는 최대10개가 HP형태로 존재하며 10개 이상에 대해서는 초과회복분이 발생하여 
/// 초과회복분 소모 이후 다시 기본 회복량으로 1개씩 충전 된다.
/// 기본회복량 충전 중에는 초과회복량은 회복하지 않는다.
/// </summary>
public class NsPlayPowerManager : NsSingletonBehaviour<NsPlayPowerManager>
{
    /// <summary>
    /// 현재 플레이신호의 기본 회복 남은 시간
    /// (다음 1개 회복까지 남은 시간, 0초 이상 600초 미만)
    /// </summary>
    private int _chargingTime;

    /// <summary>
    /// 차징중인지의 여부
    /// (회복시간에 대해 체크만 하기 위해서만 쓰임)
    /// </summary>
    private bool _isCharging;

    /// <summary>
    /// 현재 플레이신호의 기본 회복분
    /// (항상 10이 최대값이다)
    /// </summary>
    private int _numBase;

    /// <summary>
    /// 현재 플레이신호의 초과 회복분
    /// (기본 회복분 다 찬 이후부터 획득하는 회복분)
    /// </summary>
    private int _numOver;

    /// <summary>
    /// 코루틴감시용 핸들러
    /// (감시종료 시점에 코루틴 죽이기 위한 핸들러)
    /// </summary>
    private System.Collections.Generic.IEnumerator<float> _coroutineChecker;

    public int chargingTime { get { return _chargingTime; } }
    public bool isCharging { get { return _isCharging; } }

    public int numBase { get { return _numBase; } }
    public int numOver { get { return _numOver; } }
    public int numAll { get { return (_numBase + _numOver); } }
    public bool isMaxCharged { get { return _numBase == 10; } }

    private void Awake()
    {
        /* 멤버 변수 초기화 */
        _chargingTime = 0;
        _numBase = 0;
        _numOver = 0;

        /* 감시 코루틴 초기화 */
        _isCharging = false;
        _coroutineChecker = null;
    }

    /// <summary>
    /// 서버에서 받은 플레이신호 정보를 세팅한다
    /// </summary>
    /// <param name="allAmount">플레이신호 전체량</param>
    /// <param name="chargingTime">플레이신호 회복하기 까지 남은 시간</param>
    public void SetInfo(int allAmount, int chargingTime = 0)
    {
        bool isReqChargeTime = false;

        if (allAmount >= 10)
        {
            _numBase = 10;
            // At ten or more the excess goes to the overflow share, so a count of 13 gives base 10
            // and over 3.
            _numOver = allAmount - 10;
        }
        else
        {
            // Below ten, every unit counts as base and the overflow share is dropped, so a count
            // of 7 gives base 7 and over 0.
            _numBase = allAmount;
            _numOver = 0;

            isReqChargeTime = true;
        }

        if (isReqChargeTime)
        {
            // A zero time keeps whatever countdown was already stored, or starts a full period when
            // none is stored, so a caller that has no server time can leave it out.
            if (chargingTime != 0)  // 충전시간은 선택사항임
            {
                _chargingTime = chargingTime;
            }
            else if (_chargingTime <= 0 && null == _coroutineChecker)
            {
                _chargingTime = 600;
            }

            _isCharging = true;

            // Only one checker runs at a time; a second SetInfo while charging leaves the running
            // countdown alone.
            if (null == _coroutineChecker)
            {
                _coroutineChecker = NsCoroutine.RunCoroutine(this.CoroutineChargeTimeChecker());
            }
        }
        else
        {
            // A full base stops any running countdown, which also clears the charging flag.
            StopCheckCharging();
        }
    }

    /// <summary>
    /// 플레이신호 충전시간 체크 코루틴
    /// 현재상태가 10 미만일 때 이 코루틴이 동작한다.
    /// _chargingTime을 1초씩 감소시키다가 0이되면 1개 충전시키고, 10 미만이면 다시 카운트 후 충전하며 반복한다.
    /// </summary>
    private System.Collections.Generic.IEnumerator<float> CoroutineChargeTimeChecker()
    {
        // Waits in real time, so time-scale changes do not slow recharge; a non-positive countdown
        // ends the loop after the first one-second wait.
        while (true)
        {
            yield return NsCoroutine.WaitForSecondsUnscaled(1f);   // realtimeSinceStartup 사용

            if (_chargingTime <= 0)
            {
                break;
            }

            _chargingTime--;
        }

        /* 기본 충전량 채우기 */
        _numBase++;

        // Each recharged unit starts a fresh 600-second countdown and a new coroutine, so the
        // handle always points at the newest checker.
        if (_numBase < 10)
        {
            _chargingTime = 600;
            _coroutineChecker = NsCoroutine.RunCoroutine(this.CoroutineChargeTimeChecker());
        }
        else
        {
            // Clamps the base at ten and marks charging finished; the overflow share is never
            // touched here.
            _numBase = 10;
            _chargingTime = 0;

            _isCharging = false;
            _coroutineChecker = null;
        }
    }

    /// <summary>
    /// 충전 체크 중지
    /// 강제로 중지시킬 경우 초과충전에 대한 판단 없이 그냥 중지시키므로
    /// 서버에서 charge 타임을 사용자에게 원할 때만 쓰일 함수임
    /// </summary>
    public void StopCheckCharging()
    {
        if (null != _coroutineChecker)
        {
            NsCoroutine.KillCoroutine(_coroutineChecker);
            _coroutineChecker = null;

            _isCharging = false;
        }
    }

    /// <summary>
    /// 시간 경과에 따른 현재 플레이파워 계산
    /// </summary>
    /// <param name="sec"> 흐른 시간 </param>
    public void UpdateNumByTime(int sec)
    {
        // Only the base share recharges over time; at ten or more this call does nothing.
        if (_numBase < 10)
        {
            //남은 충전시간보다 적게 흐르면 남은 시간에서 흐른 시간만 빼준다
            if (sec <= _chargingTime)
            {
                _chargingTime -= sec;
            }
            //남은 충전시간 초과해서 흐르면!
            else
            {
                //흐른시간
                int truneltime = 600 - _chargingTime + sec;

                //필요한 10 포인트 까지 남은 포인트
                int neednum = 10 - _numBase;

                //필요한 10 포인트 만땅 되는 시간
                int neednumtime = 600 * neednum;

                // The next line treats time as whole 600-second units; for example, base 7, 100
                // seconds left and 1300 elapsed gives 1800, which adds 3 units.
                if (neednumtime < truneltime)
                {
                    _numBase = 10;
                    _chargingTime = 0;
                }
                else
                {
                    ///////////채워지는 파워//////////
                    int getpower = truneltime / 600;
                    _numBase = _numBase + getpower;

                    // The remainder of the elapsed time sets the new countdown; 1900 elapsed gives
                    // a remainder of 100, leaving 500 seconds.
                    int caltime = truneltime % 600;
                    _chargingTime = 600 - caltime;
                }
            }
        }
    }
}
