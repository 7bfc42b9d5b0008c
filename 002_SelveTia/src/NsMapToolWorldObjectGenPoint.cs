/*
 * World-object map-tool point on the world-object ID pool; it copies a script index from its point
 * info, then builds its edit model, and is drawn as a white gizmo sphere.
 */
using UnityEngine;

public class NsMapToolWorldObjectGenPoint : NsMapToolObject
{
	public NsMapToolWorldObjectGenPoint() {
		_idPoolType = IDPoolType.WorldObject;
	}

	public int scriptIndex { get; set; }
		
	public override void InitScriptInfo( NsBasePointInfo info ) {
		base.InitScriptInfo(info);
		
		NsWorldObjectGenPointInfo worldObjGenPoint = info as NsWorldObjectGenPointInfo;
		
		scriptIndex = worldObjGenPoint.scriptIndex;
		
		CreateEditModel();
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.white;
		Gizmos.DrawSphere(this.transform.position, 0.4f);
	}
}
