/*
 * Defines the per-entry data for world objects and reads all of them from an encrypted XML script.
 * LoadScriptList clears the caller's list and passes each INFO_LIST/INFO element to Load, which
 * builds a new NsWorldObjectScript from the element's attributes. Load assigns every field, so a
 * parsed entry's values come from its attributes or from Load's own fallbacks, not from the
 * constructor defaults.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

//---------------------------------------------------------------------------------------------
public class  NsWorldObjectScript
{
	//---------------------
	[NsEditorUIAttribute("INDEX", true, isDisable = true)]
	public int index;
	//---------------------
	[NsEditorUIAttribute("NAME", true, width = 100f)]
	public string name = string.Empty;
	//---------------------
	[NsEditorUIAttribute("PREFAB", true, width = 150f)]
	public string prefabName = string.Empty;
	//---------------------
	public string objectName = string.Empty;
	//---------------------
	[NsEditorUIAttribute("TYPE", true)]
	public WorldObjectType worldObjectType;
	//---------------------
	[NsEditorUIAttribute("TEAM", true)]
	public TargetTeam team;
	//---------------------
	[NsEditorUIAttribute("COLLIDER_SHAPE", true)]
	public ColliderShape colliderShape;
	//---------------------
	[NsEditorUIAttribute("충돌체정보1", true, tooltip = "충돌체 타입에 따라 바뀌는 정보", width = 150f)]
	public Vector3 colliderInfo0;
	//---------------------
	[NsEditorUIAttribute("충돌체정보2", true, tooltip = "충돌체 타입에 따라 바뀌는 정보", width = 150f)]
	public Vector3 colliderInfo1;
	//---------------------
	[NsEditorUIAttribute("ENABLE_COLLISION", true)]
	public bool isEnableCollision;
	//---------------------
	[NsEditorUIAttribute("ENABLE_HIT", true)]
	public bool isEnableHit;
	//---------------------
	[NsEditorUIAttribute("IS_DAMAGE_FORCE", true)]
	public bool isDamageForce;
	//---------------------
	[NsEditorUILinkAttribute("BUFF_COLLISION", typeof(NsWorldObjectScript), "OnBuffLink", tooltip = "플레이어가 닿았을때 발동할 버프")]
	public int buffCollision;
	//---------------------
	[NsEditorUIAttribute("ENABLE_COLLECT", true)]
	public bool isCollectable;
	//---------------------
	[NsEditorUIAttribute("IS_ATTACH", true)]
	public bool isAttach;
	//---------------------
	[NsEditorUIAttribute("ATTACH_NODE", true)]
	public string attachNode;
	//---------------------
	[NsEditorUIAttribute("MAX_COLLECT_COUNT", true)]
	public int maxCollectCount;
	//---------------------
	[NsEditorUIAttribute("LIFE_TIME", true)]
	public float lifeTime;
	//---------------------
	[NsEditorUIAttribute("IS_DROPABLE", true, tooltip = "죽었을 시, 아이템을 drop 가능 여부")]
	public bool isDropable;
	//---------------------
	[NsEditorUIAttribute("ENABLE_COLLECTING_TIME", true, tooltip = "수집 가능한 딜레이 시간")]
	public float enableCollectingTime;
	//---------------------
	[NsEditorUIAttribute("COLLISION_EFFECT", true, tooltip = "충돌 시, 이펙트")]
	public int effectCollision;

	//---------------------------------------------------------------------------------------------
	public NsWorldObjectScript()
	{
		// These defaults hold only for instances created outside Load. maxCollectCount and
		// isAttach are not set here and keep the language defaults of 0 and false.
		index = -1;
		name = string.Empty;
		prefabName = string.Empty;
		objectName = string.Empty;

		worldObjectType = WorldObjectType.None;
		colliderShape = ColliderShape.None;
		colliderInfo0 = Vector3.zero;
		colliderInfo1 = Vector3.zero;
		isEnableCollision = false;
		isEnableHit = false;
		isDamageForce = false;
		buffCollision = -1;
		isCollectable = false;
		lifeTime = -1;
		// TargetTeam.All matches the fallback that Load uses for a missing or unrecognised TEAM.
		team = TargetTeam.All;
		attachNode = string.Empty;
		isDropable = false;
		enableCollectingTime = 0.0f;
		effectCollision = -1;
	}
}

public static class NsWorldObjectScriptParser 
{
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public static void LoadScriptList(ref List<NsWorldObjectScript> scriptList)
	{
		// Clearing first makes each call a full reload instead of an append.
		scriptList.Clear();
		XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/GameObject/WorldObjectScript");
		XmlElement xmlRoot = doc.DocumentElement;

		// The single path selects the INFO children of every INFO_LIST child of the root, in
		// document order.
		XmlNodeList nodeList = xmlRoot.SelectNodes("INFO_LIST/INFO");
		foreach(XmlNode node in nodeList)
		{
			// The path selects only elements, so the cast yields a non-null element for each node.
			XmlElement element = node as XmlElement;
			
			NsWorldObjectScript script = Load(element);
			scriptList.Add(script);
		}
	}
	//---------------------------------------------------------------
	public static NsWorldObjectScript Load(XmlElement elemNode)
	{
		NsWorldObjectScript script = new NsWorldObjectScript();
		
		// Load passes 0, not -1, as the fallback for INDEX, BUFF_COLLISION, LIFE_TIME and
		// COLLISION_EFFECT. A parsed entry that lacks those attributes therefore holds 0 where a
		// freshly constructed one holds -1.
		script.index					= NsStringUtil.ToInt(elemNode.GetAttribute("INDEX"), 0);
		// Plain string attributes are copied as they are, and a missing one becomes an empty
		// string.
		script.name						= elemNode.GetAttribute("NAME");
		script.prefabName				= elemNode.GetAttribute("PREFAB");
		script.objectName				= elemNode.GetAttribute("OBJECT_NAME");
		// An absent or unrecognised TYPE or COLLIDER_SHAPE falls back to None, the same as the
		// constructor default.
		script.worldObjectType			= NsStringUtil. ToEnum<WorldObjectType>(elemNode.GetAttribute("TYPE"), WorldObjectType.None);
		script.colliderShape			= NsStringUtil. ToEnum<ColliderShape>(elemNode.GetAttribute("COLLIDER_SHAPE"), ColliderShape.None);
		// Six flat attributes fill the two vectors one component at a time: COLLIDER_INFO_0 to _2
		// go to colliderInfo0 x, y and z, and _3 to _5 go to colliderInfo1. Each missing component
		// is 0.
		script.colliderInfo0.x			= NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_0"), 0 );		   
		script.colliderInfo0.y			= NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_1"), 0 );	
		script.colliderInfo0.z			= NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_2"), 0 );	
		script.colliderInfo1.x			= NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_3"), 0 );	
		script.colliderInfo1.y			= NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_4"), 0 );	
		script.colliderInfo1.z			= NsStringUtil.ToFloat(elemNode.GetAttribute("COLLIDER_INFO_5"), 0 );							
		script.isEnableCollision		= NsStringUtil.ToBoolean(elemNode.GetAttribute("ENABLE_COLLISION"), false);
		script.isEnableHit				= NsStringUtil.ToBoolean(elemNode.GetAttribute("ENABLE_HIT"), false);      
		script.isDamageForce			= NsStringUtil.ToBoolean(elemNode.GetAttribute("IS_DAMAGE_FORCE"), false);	  
		script.buffCollision			= NsStringUtil.ToInt(elemNode.GetAttribute("BUFF_COLLISION"), 0);
		script.isCollectable			= NsStringUtil.ToBoolean(elemNode.GetAttribute("ENABLE_COLLECT"), false);
		script.lifeTime					= NsStringUtil.ToFloat(elemNode.GetAttribute("LIFE_TIME"), 0);
		script.team						= NsStringUtil.ToEnum<TargetTeam>(elemNode.GetAttribute("TEAM"), TargetTeam.All);
		script.isAttach					= NsStringUtil.ToBoolean(elemNode.GetAttribute( "IS_ATTACH" ),false);
		// A missing ATTACH_NODE leaves an empty string, even when IS_ATTACH is true.
		script.attachNode				= elemNode.GetAttribute("ATTACH_NODE");
		script.maxCollectCount			= NsStringUtil.ToInt(elemNode.GetAttribute("MAX_COLLECT_COUNT"), 0);	// 0보다 작으면  제한이 없다
		script.isDropable				= NsStringUtil.ToBoolean(elemNode.GetAttribute("IS_DROPABLE"), false);	// 죽었을 시, 아이템을 drop 가능 여부
		script.enableCollectingTime		= NsStringUtil.ToFloat(elemNode.GetAttribute("ENABLE_COLLECTING_TIME"), 0);
		script.effectCollision			= NsStringUtil.ToInt(elemNode.GetAttribute("COLLISION_EFFECT"), 0);	// 충돌 시, 이펙트
		return script;
	}
}
