/*
 * Fixed-size pool of preallocated objects, handed out through a queue of free slot indices. Get
 * returns the index that the caller passes back to Retrieve to make that slot free again.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsRecycleCachingObject<T> where T : class, new()
{
	private T[]						_objectList		= null;
	private Queue<int>				_indexer		= null;
	
	public NsRecycleCachingObject(int numCache)
	{
		_indexer = new Queue<int>();
		_objectList = new T[numCache];

		for(int i = 0; i < numCache; ++i)
		{
			_objectList[i] = new T();
			_indexer.Enqueue(i);
		}
	}

	public T[] objects { get { return _objectList; } }

	public int Get(out T result)
	{
		// When every slot is out, result is null and -1 is returned; the pool does not grow.
		if(_indexer.Count == 0)
		{
			result = null;
			return -1;
		}

		int index = _indexer.Dequeue();
		result = _objectList[index];
		return index;
	}
	
	public void Retrieve(int index)
	{
		_indexer.Enqueue(index);
	}
}
