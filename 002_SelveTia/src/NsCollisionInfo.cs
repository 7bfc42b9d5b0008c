/*
 * Value struct grouping two objects, a skill, an index and a flag; assignment copies it.
 */
using UnityEngine;

public struct NsCollisionInfo
{
	public NsBaseObject attacker;
	public NsBaseObject victim;
	public NsSkillScript skill;
	public int damageIndex;
	public bool isProjectile;
}
