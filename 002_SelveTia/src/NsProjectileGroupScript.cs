/*
 * Serializable data for a projectile group: each NsProjectileInfo names one projectile by id with
 * its spawn offset, and a group holds an ordered list of them under one index.
 */
using System.Collections.Generic;

[System.Serializable]
public class NsProjectileInfo
{
	public NsProjectileInfo()
	{}
	[NsEditorUIAttribute( "INDEX", false, tooltip = "Projectile.xml의 INDEX")]
	public int id;
	[NsEditorUIAttribute( "OFFSET_POS", false, width = 300f, tooltip = "공격자 기준 거리. X:좌우, Y:상하, Z:앞뒤" )]
	public UnityEngine.Vector3 offsetPos;
	[NsEditorUIAttribute( "OFFSET_ROT", false, width = 300f, tooltip = "공격자 기준 각도. X:pitch, Y:yaw, Z:roll" )]
	public UnityEngine.Vector3 offsetRot;
}

[System.Serializable]
public class NsProjectileGroupScript
{
	[NsEditorUIAttribute( "INDEX", false, isDisable = true, tooltip="자동 발급되는 ID" )]
	public int index;

	public List<NsProjectileInfo>	projectileList;

	public NsProjectileGroupScript()
	{
		// Created empty so the parser can Add entries to it directly.
		projectileList = new List<NsProjectileInfo>();
	}
}
