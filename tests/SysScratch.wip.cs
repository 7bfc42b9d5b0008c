using System;
using UnityEngine;
using Xunit;
public class SysScratch
{
    [Fact]
    public void Probe()
    {
        var m = typeof(SystemsTests).GetMethod("Stage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        m.Invoke(null, null);
        var npcM = typeof(SystemsTests).GetMethod("Npc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var shoot = typeof(SystemsTests).GetMethod("Shoot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var player = NsMyInfo.instance.characterObject;
        var npc = (NsNPCObject)npcM.Invoke(null, new object[] { player.position.x + 6, true });
        Console.WriteLine("player {0} npc {1} hp {2} team {3}", player.position, npc.position, npc.GetStatusValue(StatusType.HP), npc.teamType);
        player.stateManager.ChangeState(GameObjectState.DEFENSE);
        var p = (NsProjectileObject)shoot.Invoke(null, new object[] { npc, 1 });
        var npc2 = (NsNPCObject)npcM.Invoke(null, new object[] { 20f, false });
        var arc = (NsProjectileObject)shoot.Invoke(null, new object[] { npc2, 4 });
        for (int i = 0; i < 60; ++i)
        {
            EngineHost.Step();
            if (i % 4 == 0) Console.WriteLine("t{0} rock {1} own {2} pstate {3} player {4} npcHp {5} arc {6} {7}", i, p.position, p.owner == null ? "-" : p.owner.name, player.stateManager.GetCurrStateType(), player.position, npc.GetStatusValue(StatusType.HP), arc.position, arc.elapsedTime);
        }
    }
}
