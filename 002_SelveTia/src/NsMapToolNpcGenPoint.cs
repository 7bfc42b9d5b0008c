/*
 * Map-tool point for NPCs on the neutral team and the NPC ID pool; it reads its script index and
 * group id from point info, then builds its edit model.
 */
using UnityEngine;

public class NsMapToolNpcGenPoint : NsMapToolObject
{
	public NsMapToolNpcGenPoint() {
		_teamType = TeamType.Neutral;	
		_idPoolType = IDPoolType.Npc;
	}

	public int scriptIndex { get; set; }
	public int groupId { get; set; }

	public override void InitScriptInfo( NsBasePointInfo info ) {
		base.InitScriptInfo(info);

		// info must be an NsNpcGenPointInfo, or the as cast yields null before its fields are
		// read.
		NsNpcGenPointInfo npcGenPoint = info as NsNpcGenPointInfo;

		scriptIndex = npcGenPoint.scriptIndex;
		groupId = npcGenPoint.groupId;

		CreateEditModel();
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(this.transform.position, 0.4f);
	}
}
