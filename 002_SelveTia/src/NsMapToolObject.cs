/*
 * Base component for objects placed in the map tool, running in edit mode too. It holds team,
 * spawn and respawn settings, an ID pool type, a model name, a generation point ID, an object type
 * and a trigger list. InitScriptInfo copies point info and places the transform, and subclasses
 * extend it and CreateEditModel to build their edit model. CheckDuplicateObject clears every child
 * before rebuilding that model.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NsMapToolObject : MonoBehaviour
{
	/// <summary>
	/// The base constructor runs before a subclass constructor, so subclasses can overwrite
	/// _teamType and _idPoolType afterwards; the trigger list exists before any AddTrigger call.
	/// </summary>
	public NsMapToolObject()
	{
		_triggerList = new List<NsBaseTrigger>();
		_teamType = TeamType.None;
		_spawnType = SpawnType.Start;

		mapObjectType = MapObjectType.None;
	}
	
	/* 맵 툴 개선 작업 (스폰 타입 추가, 팀 타입 추가) */	
	public TeamType _teamType;
	public SpawnType _spawnType;
	public RespawnType _respawnType;
	public float _respawnTime;	
	protected GameObject _model;
	protected IDPoolType _idPoolType;

	/// Dll 만들때 script 에서 메니저 클래스가 필요하므로 NsBaseTrigger 로 될 수밖에 없다.
	List<NsBaseTrigger> _triggerList;
	
	public string modelName {
		get;
		set;
	}
	
	public uint genPointID {
		get;
		set;
	}

	public MapObjectType mapObjectType {
		get;
		set;
	}
	
	public List<NsBaseTrigger> triggerList
	{
		get { return _triggerList; }
	}
	
	public virtual void InitScriptInfo( NsBasePointInfo info )
	{
		_spawnType = info._spawnType;
		_teamType = info._teamType;
		_respawnType = info._respawnType;
		_respawnTime = info._respawnTime;

		// The rotation is only about world up, so GetAngle reads the angle back from eulerAngles.y
		// in 0 to 360; for example, -90 returns as 270.
		transform.rotation = Quaternion.AngleAxis( info._angle, Vector3.up );
		transform.position = info._pos;
	}

	public void Release()
	{
		_triggerList.Clear();
	}
	
	public void AddTrigger( NsBaseTrigger trigger ) {
		_triggerList.Add( trigger );
	}
	
	/// <summary>
	/// Returns the removed trigger's ID; when index is at or past Count, it logs and returns 0.
	/// </summary>
	public uint RemoveTriggerByIndex( int index ) {
		if( index >= _triggerList.Count ) {
			NsLog.Error( "Out of range index. count: {0}, index {1}", _triggerList.Count, index );
			return 0;
		}
		
		uint ret = _triggerList[index].triggerID;
		_triggerList.RemoveAt(index);
		return ret;
	}
		
	public Vector3 GetPosition()
	{
		return gameObject.transform.position;
	}
	
	public float GetAngle()
	{
		return gameObject.transform.rotation.eulerAngles.y;
	}
	
	public virtual void CreateEditModel( )
	{
	}
	
	public void CheckDuplicateObject()
	{
	    // Generate된 모델과 충돌 되는 것 예외처리
		for( int i = transform.childCount - 1; i >= 0; --i )
		{
			// Children are visited from the last index down, so destroying one does not shift the
			// ones still to visit.
			Transform child = transform.GetChild( i );
			UnityEngine.Object.DestroyImmediate( child.gameObject );
		}

		CreateEditModel();
	}	
}
