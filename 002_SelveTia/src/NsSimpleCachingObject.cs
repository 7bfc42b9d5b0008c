/*
 * Preallocated array of objects handed out in order by a moving cursor. Get returns null once all
 * are used, and Reset rewinds the cursor so the same instances are reused from the first.
 */
using UnityEngine;

public class NsSimpleCachingObject<T> where T : class, new()
{
	private T[]						_objectList		= null;
	private int						_indexer		= 0;
	
	public NsSimpleCachingObject(int numCache)
	{
		_indexer = 0;
		_objectList = new T[numCache];
		
		for(int i = 0; i < numCache; ++i)
		{
			_objectList[i] = new T();
		}
	}

	public T[] objects { get { return _objectList; } }

	public T Get()
	{
		if(_indexer >= _objectList.Length)
		{
			return null;
		}
		return _objectList[_indexer++];
	}
	
	public void Reset()
	{
		_indexer = 0;
	}
}
