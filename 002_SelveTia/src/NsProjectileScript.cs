/*
 * Serializable, editor-annotated record of one projectile's settings: prefab, control type,
 * lifetime, speed, range, sounds, collider shape and data, follow-up group, wall behaviour, delay
 * and curve height. NsProjectileScriptParser fills one per INFO element of the decrypted
 * projectile XML and keys it by index.
 */
using UnityEngine;

[System.Serializable]
public class NsProjectileScript
{
	[NsEditorUIAttribute( "INDEX", true, isDisable = true )]
	public int						index;

	[NsEditorUIAttribute( "NAME", true, width = 200f )]
	public string					name;

	[NsEditorUIAttribute( "PREFAB", true, width = 200f )]
	public string					prefabName;

	[NsEditorUIAttribute( "CONTROLL_TYPE", true )]
	public ProjectileControllType	controllType;

	[NsEditorUIAttribute( "LIFE", true )]
	public float					lifeTime;

	[NsEditorUIAttribute( "IS_PIERCING", true )]
	public bool						isPiercing;

	[NsEditorUIAttribute( "SPEED", true )]
	public float					speed;

	[NsEditorUIAttribute( "RANGE", true )]
	public float					range;

	/// <summary>
	/// Unlike the plain fields, the two sound fields name an editor callback by type and
	/// method-name string, so those strings must stay in step with the method names.
	/// </summary>
	[NsEditorUIExFuncAttribute( "MOVE SOUND", typeof( NsProjectileScript ), "ExpandProjectileEditor", width = 200f )]
	public string 					moveSound;

	[NsEditorUIExFuncAttribute( "DIE SOUND", typeof( NsProjectileScript ), "ExpandProjectileEditor2", width = 200f )]
	public string 					dieSound;
	
	[NsEditorUIAttribute( "COLLIDER_SHAPE", true )]
	public ColliderShape			colliderShape;

	[NsEditorUIAttribute( "COLLIDER_INFO0", true, width = 150f )]
	public Vector3 					colliderInfo0;

	[NsEditorUIAttribute( "COLLIDER_INFO1", true, width = 150f )]
	public Vector3					colliderInfo1;

	[NsEditorUIAttribute( "NEXT_GROUP", true )]
	public int						nextGroup;

	[NsEditorUIAttribute( "COLLIDER_TYPE", true )]
	public ColliderType				colliderType;

	[NsEditorUILink( "BUFF_COLLISION", typeof( NsProjectileScript ), "OnBuffGroupIndexLink", tooltip = "충돌이 일어났을 때 발동할 버프" )]
	public int						buffCollision;

	[NsEditorUILinkAttribute( "DAMAGE_INDEX" , typeof( NsProjectileScript ), "OnDamageIndexLink")]
	public int 						damageIndex;

	[NsEditorUIAttribute( "WALL_COLLIDE", true )]
	public ProjectileWallCollideType	wallCollideType;

	[NsEditorUIAttribute( "DELAY_TIME", true )]
	public float					delayTime;

	[NsEditorUIAttribute( "CURVE_HEIGHT", true )]
	public float					curveHeight;

	/// <summary>
	/// These defaults last only until the parser runs, because it assigns every field and applies
	/// its own fallbacks for missing attributes.
	/// </summary>
	public NsProjectileScript()
	{
		index = -1;
		name = string.Empty;
		prefabName = string.Empty;
		controllType = ProjectileControllType.None;
		lifeTime = 0.0f;
		isPiercing = false;
		speed = 0.0f;
		range = 0.0f;
		moveSound = string.Empty;
		dieSound = string.Empty;
		colliderShape = ColliderShape.None;
		colliderInfo0 = Vector3.zero;
		colliderInfo1 = Vector3.zero;
		nextGroup = -1;
		colliderType = ColliderType.Trigger;
		buffCollision = -1;
		damageIndex = -1;
		wallCollideType = ProjectileWallCollideType.Blocked;
		delayTime = 0.0f;
		curveHeight = 0.0f;
	}
}
