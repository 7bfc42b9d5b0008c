/*
 * Holds per-level upgrade tables for six player stats, each entry a status value with its upgrade
 * cost. The lists start empty and are filled by other code. Each getter uses the level as the list
 * index, starting at 0.
 */
using System.Collections.Generic;

public class NsUpgradableStatus
{
    public float status;
    public uint cost;
}

// 플레이어 업그레이드 스크립트
public class NsPlayerStatusScript
{
    public const float invalid = -1f;

    public List<NsUpgradableStatus> evasion;                        // 회피
    public List<NsUpgradableStatus> opportunityAttack;              // 기회공격
    public List<NsUpgradableStatus> hp;                             // 체력
    public List<NsUpgradableStatus> money;                          // 돈획득
    public List<NsUpgradableStatus> feverTime;                      // 피버모드 시간
    public List<NsUpgradableStatus> crazyComboTime;                 // 크레이지 콤보 시간

    public NsPlayerStatusScript()
    {
        evasion = new List<NsUpgradableStatus>();
        opportunityAttack = new List<NsUpgradableStatus>();
        hp = new List<NsUpgradableStatus>();
        money = new List<NsUpgradableStatus>();
        feverTime = new List<NsUpgradableStatus>();
        crazyComboTime = new List<NsUpgradableStatus>();
    }

    /// <summary>
    /// Empties all six tables but keeps the same list objects, so references held elsewhere now see
    /// empty lists.
    /// </summary>
    public void Clear()
    {
        evasion.Clear();
        opportunityAttack.Clear();
        hp.Clear();
        money.Clear();
        feverTime.Clear();
        crazyComboTime.Clear();
    }

    /// <summary>
    /// With 3 entries, level 2 returns the third entry and level 3 returns null. A negative level
    /// passes the Count check, so the indexer throws ArgumentOutOfRangeException. The other five
    /// getters work the same way on their own lists.
    /// </summary>
    public NsUpgradableStatus GetEvasion(int level)
    {
        // 레벨이 벡터의 사이즈보다 크면 null 반환
        return (evasion.Count > level) ? evasion[level] : null;
    }

    public NsUpgradableStatus GetOpportunityAttack(int level)
    {
        return (opportunityAttack.Count > level) ? opportunityAttack[level] : null;
    }

    public NsUpgradableStatus GetHp(int level)
    {
        return (hp.Count > level) ? hp[level] : null;
    }

    public NsUpgradableStatus GetMoney(int level)
    {
        return (money.Count > level) ? money[level] : null;
    }

    public NsUpgradableStatus GetFeverTime(int level)
    {
        return (feverTime.Count > level) ? feverTime[level] : null;
    }

    public NsUpgradableStatus GetCrazyComboTime(int level)
    {
        return (crazyComboTime.Count > level) ? crazyComboTime[level] : null;
    }
}
