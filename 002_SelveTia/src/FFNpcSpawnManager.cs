/*
 * Runs a stage's NPC waves from a spawn-sequence script. BeginStage waits the script's begin time;
 * then each wave waits its spawn time, spawns all of its NPCs near the player, and waits for as
 * many OnNpcDead calls as it spawned before repeating or moving to the next wave. After the last
 * wave the stage-end listeners run. Fever mode is a separate endless coroutine that spawns NPCs
 * from randomly chosen non-boss waves. Initialize clears the listeners, so it must run before the
 * listeners are added and before BeginStage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// NPC 소환 조종 담당
/// </summary>
public class FFNpcSpawnManager : MonoBehaviour
{
    public delegate void OnSequenceChangedDelegate();
    public delegate void OnStageEndDelegate();

    int m_currentSequenceIndex;
    public int currentSequenceIndex { get { return m_currentSequenceIndex; } }

    int[] m_currentSequenceNpcList;
    public int[] currentSequenceNpcList { get { return m_currentSequenceNpcList; } }
    
    int m_numSequenceNpc;
    int m_currentNpcDeadCounter;

    NsNpcSpawnSequenceScript m_script;

    WeakReference m_playerChar;

    /// <summary>
    /// Both delegates are multicast; each Add call appends a handler, and Initialize discards them
    /// all.
    /// </summary>
    OnSequenceChangedDelegate m_onSequenceChanged;
    OnStageEndDelegate m_onStageEnd;

    int m_currentNumSequenceRepeat;

    IEnumerator<float> m_feverSpawnCoroutine;
    

    public void Initialize( NsCharacterObject player )
    {
        m_playerChar = new WeakReference( player );
        m_currentSequenceIndex = 0;
        m_numSequenceNpc = 0;
        m_currentNpcDeadCounter = 0;
        m_onSequenceChanged = null;
        m_onStageEnd = null;

        m_currentNumSequenceRepeat = 0;
    }

    void OnDestroy()
    {
        // Stops the stage, wave and fever coroutines, all of which are started with the "ns" tag.
        NsCoroutine.KillCoroutinesTag( "ns" );
    }

    public void AddListenerOnChangedSequence( OnSequenceChangedDelegate func )
    {
        m_onSequenceChanged += func;
    }

    public void AddListenerOnStageEnd( OnStageEndDelegate func )
    {
        m_onStageEnd += func;
    }

    public void BeginStage( int stage )
    {
        List<NsNpcSpawnSequenceScript> list = NsSingletonManaged< NsScriptManager >.instance.npcSpawnScript;
        // An out-of-range stage index returns silently and leaves the previous script in place.
        if ( list.Count <= stage )
        {
            return;
        }

        m_script = list[stage];

        // The non-boss waves are cached here for fever mode, so BeginFeverMode needs a prior
        // BeginStage.
        m_npcListExceptBoss = m_script.m_spawnSequence.FindAll(info => 
        {
            return info.m_isBoss == false;
        });

        m_currentSequenceIndex = 0;
        NsCoroutine.RunCoroutine(
            BeginStageTimer( m_script.m_beginTime ), "ns" );
    }

    IEnumerator<float> BeginStageTimer( float time )
    {
        yield return NsCoroutine.WaitForSeconds( time );

        AdvanceSequence();
    }

    void AdvanceSequence()
    {
        if ( m_script.m_spawnSequence.Count <= m_currentSequenceIndex )
        {
            // 모든 시퀀스를 소환했으면 종료됨.
            if ( m_onStageEnd != null )
            {
                // Reached when the index has moved past the last wave, either right after the
                // final wave clears or when the script has no waves at all.
                m_onStageEnd();
            }
            return;
        }

        var data = m_script.m_spawnSequence[m_currentSequenceIndex];
        NsCoroutine.RunCoroutine(
            BeginNpcSpawnTimer( ( data.m_spawnTime > 0.2f ) ? data.m_spawnTime : 0.2f ), "ns" );
    }

    IEnumerator<float> BeginNpcSpawnTimer( float time )
    {
        yield return NsCoroutine.WaitForSeconds( time );
        SpawnNext();
    }

    void SpawnNext()
    {
        var player = m_playerChar.Target as NsCharacterObject;
        var data = m_script.m_spawnSequence[m_currentSequenceIndex];

        // An empty npc list leaves the wave target at 0; such a wave is closed right after the
        // spawn step below.
        m_numSequenceNpc = data.m_npcIndexList.Count;
        m_currentNpcDeadCounter = 0;

        // Replaced for every wave and exposed through currentSequenceNpcList as the game IDs of
        // this wave's NPCs.
        m_currentSequenceNpcList = new int[data.m_npcIndexList.Count];
        for ( int i = 0; i < data.m_npcIndexList.Count; ++i )
        {
            NsCharacterScript script = NsSingletonManaged< NsScriptManager >.instance.GetCharacterScript( data.m_npcIndexList[i] );
            // Every NPC of a wave spawns at the same offset from the player, raised by its own
            // initialHeightPos.
            Vector3 newpos = player.position + NsDefine.NpcInitialPosition;
            newpos.y += script.initialHeightPos;

            var npc = NsSingletonManaged< NsClientObjectManager >.instance.CreateNPC( script, TeamType.Blue, newpos, NsDefine.RightBaseYRotation );
            npc.SetTargetPlayer( player );

            m_currentSequenceNpcList[i] = npc.gameID;
        }

        // Listeners run after all NPCs exist, so they can read the new ID list.
        if ( m_onSequenceChanged != null )
        {
            m_onSequenceChanged();
        }

        if ( m_numSequenceNpc == 0 )
        {
            OnNpcDead();
        }

    }

    /// <summary>
    /// The caller must report each death of a current-wave NPC exactly once. For a wave of 3 with
    /// m_numRepeat 2, the third death makes the repeat count 1, which is below 2, so the same wave
    /// is spawned again. After three more deaths the count reaches 2 and the index advances. With
    /// m_numRepeat 0 or 1, the wave advances after its first clear.
    /// </summary>
    public void OnNpcDead()
    {
        m_currentNpcDeadCounter++;
        if ( m_currentNpcDeadCounter >= m_numSequenceNpc )
        {
            bool advance = true;
            var data = m_script.m_spawnSequence[m_currentSequenceIndex];
            if ( 0 < data.m_numRepeat )
            {
                // 반복하고 있음
                m_currentNumSequenceRepeat++;
                if ( m_currentNumSequenceRepeat < data.m_numRepeat )
                {
                    advance = false;
                }
            }

            if ( advance )
            {
                // 시퀸스 업
                m_currentSequenceIndex++;
                m_currentNumSequenceRepeat = 0;
            }

            // Either schedules the repeated or next wave, or ends the stage if no waves remain.
            AdvanceSequence();
        }
    }

    public bool IsBossSequence()
    {
        // Past the last wave, no wave is a boss wave.
        if ( m_currentSequenceIndex >= m_script.m_spawnSequence.Count )
        {
            return false;
        }
        return m_script.m_spawnSequence[m_currentSequenceIndex].m_isBoss;
    }

    List<NsNpcSpawnSequenceScript.NsNpcSpawnInfo> m_npcListExceptBoss;

    public void BeginFeverMode()
    {
        // The handle is kept so that EndFeverMode can stop this one coroutine.
        m_feverSpawnCoroutine = NsCoroutine.RunCoroutine(UpdateFeverModeSpawn(), "ns");
    }

    public void EndFeverMode()
    {
        NsCoroutine.KillCoroutine(m_feverSpawnCoroutine);
        m_feverSpawnCoroutine = null;
    }

    IEnumerator<float> UpdateFeverModeSpawn()
    {
        // The player is read once, when the coroutine starts.
        var player = m_playerChar.Target as NsCharacterObject;

        while (true)
        {
            // The integer Random.Range excludes its upper bound, so this yields 1 every time.
            int currentNumSpawn = UnityEngine.Random.Range(1, 2);
            for (int i = 0; i < currentNumSpawn; ++i)
            {
                int sequenceIndex = UnityEngine.Random.Range(0, m_npcListExceptBoss.Count);
                var spawnInfo = m_npcListExceptBoss[sequenceIndex];

                for (int j = 0; j < spawnInfo.m_npcIndexList.Count; ++j)
                {
                    NsCharacterScript script = NsSingletonManaged<NsScriptManager>.instance.GetCharacterScript(spawnInfo.m_npcIndexList[j]);
                    // Fever NPCs spawn at twice the fever offset from the player. Their z is
                    // randomized within 2 units either side of the player's z.
                    Vector3 newpos = player.position + NsDefine.NpcInitialPositionInFever*2.0f;

                    float zWidth = 2.0f;
                    newpos.z = UnityEngine.Random.Range(player.position.z - zWidth, player.position.z + zWidth);
                    newpos.y += script.initialHeightPos;
                    
                    var npc = NsSingletonManaged<NsClientObjectManager>.instance.CreateNPC(script, TeamType.Blue, newpos, NsDefine.RightBaseYRotation);
                    npc.isFeverMode = true;
                    npc.SetTargetPlayer(player);
                    // Fever NPCs are flagged and sent straight into ChargeToPlayer, replacing
                    // their initial state.
                    npc.aimanager.ChangeAiState(AIType.ChargeToPlayer);

                    // Waits 0.12 seconds between single NPCs. The loop has no exit, so it runs
                    // until EndFeverMode or OnDestroy kills it.
                    yield return NsCoroutine.WaitForSeconds(0.12f);
                }
            }
            
        }
    }
}
