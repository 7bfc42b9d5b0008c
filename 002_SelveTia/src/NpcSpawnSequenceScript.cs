using UnityEngine;
using System.Xml;
using System.Collections.Generic;

//NPC 하나에 대한 소환 정보
public class NsNpcSpawnSequenceScript
{
    /// <summary>
    /// One entry of a spawn sequence: which NPC indices may be picked, the timing, how many times
    /// to repeat, and whether it is a boss.
    /// </summary>
    public class NsNpcSpawnInfo
    {
        public List<int> m_npcIndexList;    //npc 인덱스 목록(이중에서 랜덤으로 npc 하나씩 소환)
        public float m_spawnTime;           //소환 시간
        public int m_numRepeat;             //소환 반복 횟수
        public bool m_isBoss;               //보스인지
    }
    //NPC 소환 속도 패턴 INFO ( 이걸 어느 Timing에 소환할 것인지 처리해준다. )
    public int m_stageIndex;                                            //스테이지 인덱스
    public float m_beginTime;                                           //스테이지 시작후 몇 초만에 소환하기 시작할 것인지.
    public List<NsNpcSpawnSequenceScript.NsNpcSpawnInfo> m_spawnSequence = new List<NsNpcSpawnInfo>();
};                                                  //소환 시퀀스(어떤 종류의 NPC를 얼마 주기로 몇 개 소환할 것인지)

/// <summary>
/// Reads NpcSpawnSequence into one script per INFO element, in document order.
/// </summary>
public class NsNpcSpawnSequenceScriptParser
{
    public static void Load(ref List<NsNpcSpawnSequenceScript> scriptList)
    {
        // The list is cleared first, so reloading replaces the previous content rather than adding
        // to it.
        scriptList.Clear();

        //스크립트 로드
        XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/NpcSpawnSequence");
        XmlElement root = doc.DocumentElement;

        // INFO_LIST must exist; there is no null check, so a missing node throws.
        XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

        XmlNodeList infoNodeList = infoListNode.SelectNodes("INFO");
        for (int iInfo = 0; iInfo < infoNodeList.Count; ++iInfo)
        {
            XmlElement infoNode = infoNodeList[iInfo] as XmlElement;

            NsNpcSpawnSequenceScript script = new NsNpcSpawnSequenceScript();

            //Stage Index
            script.m_stageIndex = NsStringUtil.ToInt(infoNode.GetAttribute("STAGE_INDEX"));

            //Begin Time
            script.m_beginTime = NsStringUtil.ToFloat(infoNode.GetAttribute("BEGIN_TIME"));

            //NPC List
            XmlNodeList npcListNode = infoNode.SelectNodes("NPC_LIST");
            // Every NPC_LIST child of an INFO becomes one entry, in order; an INFO with none gets
            // an empty sequence.
            for (int iNpcList = 0; iNpcList < npcListNode.Count; ++iNpcList)
            {
                XmlElement npcListElementNode = npcListNode[iNpcList] as XmlElement;

                NsNpcSpawnSequenceScript.NsNpcSpawnInfo spawnInfoScript = new NsNpcSpawnSequenceScript.NsNpcSpawnInfo();
                spawnInfoScript.m_spawnTime = NsStringUtil.ToFloat(npcListElementNode.GetAttribute("SPAWN_TIME"));
                spawnInfoScript.m_numRepeat = NsStringUtil.ToInt(npcListElementNode.GetAttribute("NUM_REPEAT"));
                spawnInfoScript.m_isBoss = NsStringUtil.ToBoolean(npcListElementNode.GetAttribute("IS_BOSS"));

                //npc index.
                XmlNodeList npcIndexListNode = npcListElementNode.SelectNodes("NPC");
                // The index list is always created, so an NPC_LIST with no NPC children leaves an
                // empty but non-null list.
                spawnInfoScript.m_npcIndexList = new List<int>();
                for (int iNpcIndex = 0; iNpcIndex < npcIndexListNode.Count; ++iNpcIndex)
                {
                    XmlElement npcIndexElementNode = npcIndexListNode[iNpcIndex] as XmlElement;

                    spawnInfoScript.m_npcIndexList.Add(NsStringUtil.ToInt(npcIndexElementNode.GetAttribute("CHAR_INDEX")));
                }
                script.m_spawnSequence.Add(spawnInfoScript);
            }   // npc list

            scriptList.Add(script);
        }   // info list
    }
}
