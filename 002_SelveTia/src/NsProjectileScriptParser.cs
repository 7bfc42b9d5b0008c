/*
 * Loads the decrypted projectile XML resources into dictionaries keyed by index. LoadGroup reads
 * GROUP_LIST/GROUP elements, each with an INFO_LIST of INFO entries giving a projectile index plus
 * a position and rotation offset. Load reads INFO_LIST/INFO elements, mapping one attribute to
 * each NsProjectileScript field. Both clear the caller's dictionary first, so a failure part way
 * through leaves it partly filled. Both return true whenever they finish, so problems show up only
 * as exceptions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class NsProjectileScriptParser
{
	public static bool LoadGroup( ref Dictionary<Int32, NsProjectileGroupScript> groupMap )
	{
		groupMap.Clear();

		XmlDocument doc = NsSecurity.LoadXmlDecrypt( "ScriptEncrypted/GameObject/ProjectileGroup" );
		XmlElement root = doc.DocumentElement;
		{
			// SCRIPT
			XmlNode groupList = root.SelectSingleNode( "GROUP_LIST" );
			// If GROUP_LIST is absent, SelectSingleNode returns null and this SelectNodes call
			// throws NullReferenceException; the same holds for a group without INFO_LIST.
			XmlNodeList groups = groupList.SelectNodes( "GROUP" );
			for( int i = 0; i < groups.Count; ++i )
			{
				XmlElement group = groups[i] as XmlElement;
				NsProjectileGroupScript g = new NsProjectileGroupScript();

				// GetAttribute returns an empty string for a missing attribute, and the 0 passed
				// here is the fallback, so a group without INDEX gets index 0.
				g.index				= NsStringUtil.ToInt( group.GetAttribute( "INDEX" ), 0 );


				XmlNode infoList =  group.SelectSingleNode( "INFO_LIST" );
				XmlNodeList infos = infoList.SelectNodes( "INFO" );
				for( int j = 0; j < infos.Count; ++j )
				{
					XmlElement info = infos[j] as XmlElement;
					NsProjectileInfo pi = new NsProjectileInfo();
					pi.id = NsStringUtil.ToInt( info.GetAttribute( "PJT_INDEX" ), 0 );
					pi.offsetPos.x = NsStringUtil.ToFloat( info.GetAttribute( "X" ), 0f );
					pi.offsetPos.y = NsStringUtil.ToFloat( info.GetAttribute( "Y" ), 0f );
					pi.offsetPos.z = NsStringUtil.ToFloat( info.GetAttribute( "Z" ), 0f );
					pi.offsetRot.x = NsStringUtil.ToFloat( info.GetAttribute( "PITCH" ), 0f );
					pi.offsetRot.y = NsStringUtil.ToFloat( info.GetAttribute( "YAW" ), 0f );
					pi.offsetRot.z = NsStringUtil.ToFloat( info.GetAttribute( "ROLL" ), 0f );
					g.projectileList.Add( pi );
				}

				// Dictionary.Add throws ArgumentException on a repeated index, including two
				// groups that both fell back to 0.
				groupMap.Add( g.index, g );
			}
		}
		return true;
	}
	public static bool Load( ref Dictionary<Int32, NsProjectileScript> projectileMap )
	{
		projectileMap.Clear();
		
		XmlDocument doc = NsSecurity.LoadXmlDecrypt( "ScriptEncrypted/GameObject/Projectile" );
		XmlElement root = doc.DocumentElement;
		{
			// SCRIPT
			XmlNode scriptList	= root.SelectSingleNode( "INFO_LIST" );
			XmlNodeList scripts = scriptList.SelectNodes( "INFO" );
			
			for( int i = 0; i < scripts.Count; ++i )
			{
				XmlElement script			= scripts[i] as XmlElement;
				NsProjectileScript ps		= new NsProjectileScript();
				ps.index					= NsStringUtil.ToInt(		script.GetAttribute( "INDEX" ),					0 );
				// Text attributes are copied as they are, so a missing NAME, PREFAB or sound
				// attribute leaves an empty string.
				ps.name						= script.GetAttribute( "NAME" );
				ps.prefabName				= script.GetAttribute( "PREFAB" );
				ps.controllType				= NsStringUtil.ToEnum<ProjectileControllType>( script.GetAttribute( "CTRL_TYPE" ),				ProjectileControllType.None );
				ps.lifeTime					= NsStringUtil.ToFloat(		script.GetAttribute( "LIFE" ),					0f );
				ps.isPiercing				= NsStringUtil.ToBoolean(	script.GetAttribute( "IS_PIERCING" ),			false );
				ps.speed					= NsStringUtil.ToFloat(		script.GetAttribute( "SPEED" ),					0f );
				ps.range					= NsStringUtil.ToFloat(		script.GetAttribute( "RANGE" ),					0f );
				ps.moveSound				= script.GetAttribute( "MOVE_SOUND" );
				ps.dieSound					= script.GetAttribute( "DIE_SOUND" );
				ps.colliderShape			= NsStringUtil.ToEnum<ColliderShape>( script.GetAttribute( "COLLIDER_SHAPE" ),		ColliderShape.None );
				// COLLIDER_INFO_0 to _2 fill colliderInfo0 x, y, z, and COLLIDER_INFO_3 to _5 fill
				// colliderInfo1 x, y, z.
				ps.colliderInfo0.x			= NsStringUtil.ToFloat( script.GetAttribute( "COLLIDER_INFO_0" ),		0f );
				ps.colliderInfo0.y			= NsStringUtil.ToFloat( script.GetAttribute( "COLLIDER_INFO_1" ),		0f );
				ps.colliderInfo0.z			= NsStringUtil.ToFloat( script.GetAttribute( "COLLIDER_INFO_2" ),		0f );
				ps.colliderInfo1.x			= NsStringUtil.ToFloat( script.GetAttribute( "COLLIDER_INFO_3" ),		0f );
				ps.colliderInfo1.y			= NsStringUtil.ToFloat( script.GetAttribute( "COLLIDER_INFO_4" ),		0f );
				ps.colliderInfo1.z			= NsStringUtil.ToFloat( script.GetAttribute( "COLLIDER_INFO_5" ),		0f );
				// A missing NEXT_GROUP, BUFF_COLLISION or DAMAGE_INDEX becomes 0 here, not the -1
				// the constructor sets.
				ps.nextGroup				= NsStringUtil.ToInt( script.GetAttribute( "NEXT_GROUP" ),				0 );
				ps.colliderType				= NsStringUtil.ToEnum<ColliderType>( script.GetAttribute( "COLLIDER_TYPE" ),		ColliderType.Trigger );
				ps.buffCollision			= NsStringUtil.ToInt( script.GetAttribute( "BUFF_COLLISION" ),			0 );
				ps.damageIndex				= NsStringUtil.ToInt( script.GetAttribute( "DAMAGE_INDEX" ),			0 );
				// A missing WALL_COLLIDE gives None, while the constructor default is Blocked.
				ps.wallCollideType			= NsStringUtil.ToEnum<ProjectileWallCollideType>( script.GetAttribute( "WALL_COLLIDE" ),			ProjectileWallCollideType.None );
				ps.delayTime				= NsStringUtil.ToFloat( script.GetAttribute( "DELAY_TIME" ),			0f );
				ps.curveHeight				= NsStringUtil.ToFloat( script.GetAttribute( "CURVE_HEIGHT" ),			0f );

				// As in LoadGroup, a repeated INDEX makes Add throw.
				projectileMap.Add( ps.index, ps );
			}
		}
		return true;
	}
}
