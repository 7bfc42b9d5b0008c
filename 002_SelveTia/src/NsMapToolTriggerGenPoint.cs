/*
 * Map-tool point for collider objects, taking IDs from the event collider pool.
 */
using UnityEngine;

public class NsMapToolTriggerGenPoint : NsMapToolObject
{
	public NsMapToolTriggerGenPoint()
	{
		_idPoolType = IDPoolType.EventCollider;
	}
}
