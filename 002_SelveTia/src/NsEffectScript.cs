/*
 * Describes one effect: which prefab to spawn, its position, rotation and scale offsets, the node
 * it attaches to, and how long and how it plays. NsEffectScriptParser fills it and also loads
 * prefabObject from prefabName.
 */
using UnityEngine;

[System.Serializable]
public class NsEffectScript
{
	// 인덱스
	[NsEditorUIAttribute("INDEX", true, isDisable = true)]
	public int index;

	// 이펙트 이름
	[NsEditorUIAttribute("NAME", true, width = 150f)]
	public string name;
	
	// 이펙트 프리팹 이름
	[NsEditorUIAttribute("PREFAB", true, width = 200f)]
	public UnityEngine.Object prefabObject;
	/// <summary>
	/// Holds the path from the XML; only its last '/' segment is used to load prefabObject. It has
	/// no editor attribute of its own.
	/// </summary>
	public string prefabName;

	// 위치 오프셋
	[NsEditorUIAttribute("OFFSET_POSITION", true, width = 150f)]
	public Vector3 offsetPos = Vector3.zero;
	
	// 회전 오프셋
	[NsEditorUIAttribute("OFFSET_ROTATION", true, width = 150f)]
	public Vector3 offsetRot = Vector3.zero;

	// 스케일 오프셋
	[NsEditorUIAttribute("OFFSET_SCALE", true, width = 150f)]
	public Vector3 offsetScale = new Vector3(1f, 1f, 1f);
	
	// 어떤 노드에 붙일 것인지
	[NsEditorUIAttribute("이펙트가 붙을 노드", true)]
	public string attachNodeName;
	
	// 부모에 붙일 것인지
	[NsEditorUIAttribute("IS_ATTACH", true)]
	public bool isAttach;
	
	// 이펙트 유지 시간
	[NsEditorUICustomAttribute("LIFE_TIME", typeof(NsEffectScript), "SetDisable")]
	public float lifeTime;

	[NsEditorUIAttribute("IS_LOOP", true)]
	public bool isLoop;

	[NsEditorUIAttribute("해당 애니메이션동안 지속", true)]
	public bool isAnimationTime;


	[NsEditorUIAttribute("타임 스케일 조정에 영향받지 않게 재생 됨", true)]
	public bool isUnaffectedByTimeScale;

	public EffectType type;
}
