/*
 * Value struct pairing an object reference with an int index; assignment copies both.
 */
using UnityEngine;
using CustomDataTypes;

public struct NsDamagedStateInfo
{
	public NsBaseObject attacker;
	public int damageIndex;
}
