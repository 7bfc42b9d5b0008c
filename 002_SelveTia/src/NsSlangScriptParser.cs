/*
 * Holds a set of slang strings loaded from a CSV text asset and answers exact, case-sensitive
 * membership queries. Load refills the set from the first column of each row.
 */
using System.Collections.Generic;
using UnityEngine;

public class NsSlangScript
{
	public HashSet<string> _dictionary = new HashSet<string>();

	//---------------------------------------------------------------------------------------------
	public void Clear()
	{
		_dictionary.Clear();
	}

	//---------------------------------------------------------------------------------------------
	public void Add(string str)
	{
		if(_dictionary.Contains(str))
		{
			return;
		}

		_dictionary.Add(str);
	}

	public bool IsExist(string str)
	{
		return _dictionary.Contains(str);
	}
}

public class NsSlangScriptParer
{
	//---------------------------------------------------------------------------------------------
	public static bool Load(NsSlangScript script)
	{
		script.Clear();

		TextAsset textAsset = NsResourceManager.LoadNotCaching<TextAsset>("Script/Lang/SlangId", NsBundleInfo.Script);
		ByteReader reader = new ByteReader(textAsset.bytes);

		reader.ReadCSV();		// 컬럼명 읽어서 버리기		
		
		// Reading stops at the first missing or empty row. Rows whose first cell is empty are
		// skipped, so only non-empty first-column values are stored, and duplicates collapse into
		// one.
		for(uint i = 0;;i++)
		{			
			BetterList<string> values = reader.ReadCSV();
			
			if(null == values || 0 == values.size) break;
			if(string.IsNullOrEmpty(values[0])) continue;
   			
			script.Add(values[0]);
		}
		return true;
	}
}
