/*
 * Player map-tool point on the player ID pool, drawn as a cyan gizmo sphere.
 */
using UnityEngine;

public class NsMapToolPlayerGenPoint : NsMapToolObject
{
	public NsMapToolPlayerGenPoint() {
		_idPoolType = IDPoolType.Player;
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(this.transform.position, 0.4f);
	}
}
