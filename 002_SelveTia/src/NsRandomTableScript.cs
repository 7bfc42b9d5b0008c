/*
 * Serializable three-level random table: a table holds several object lists, and each list holds
 * objects that pair a key value with an integer rate.
 */
using UnityEngine;
using System.Collections.Generic;



[System.Serializable]
public class NsRandomTableScript
{
	public NsRandomTableScript()
	{
		_type = GameObjectType.None;
		_objectList = new List<NsRandomTableObjectListScript>();
	}

	[NsEditorUIAttribute( "인덱스", false, isDisable = true )]
	public int _index;

	[NsEditorUIAttribute( "오브젝트 타입", false )]
	public GameObjectType	_type;

	public List<NsRandomTableObjectListScript> _objectList;
}

[System.Serializable]
public class NsRandomTableObjectListScript
{
	public NsRandomTableObjectListScript()
	{
		_objects = new List<NsRandomTableObjectScript>();
	}
	public List<NsRandomTableObjectScript> _objects;
}

[System.Serializable]
public class NsRandomTableObjectScript
{
	public NsRandomTableObjectScript()
	{
		_keyValue = INVALID_KEYVALUE;
	}
	
	/// <summary>
	/// This is the constructor's starting value for _keyValue, while _rate has no explicit default
	/// and starts at 0.
	/// </summary>
	public const int	INVALID_KEYVALUE = -1;

	[NsEditorUIAttribute( "인덱스", false )]
	public int _keyValue;

	[NsEditorUIAttribute( "확률", false )]
	public int _rate;
}
