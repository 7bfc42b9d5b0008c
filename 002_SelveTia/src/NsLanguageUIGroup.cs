/*
 * Holds a fixed table of three languages, each with a code, a sprite name and label text, and
 * finds a language's index by its code.
 */
using UnityEngine;

public class NsLanguageUIGroup {

	NsLanguageInfo[] _data = null;

	public NsLanguageUIGroup() {

		_data = new NsLanguageInfo[] {
			
			new NsLanguageInfo("ko", "lang_Korean", "한국어"),
			new NsLanguageInfo("en", "lang_English", "English"),
			new NsLanguageInfo("ja", "lang_Japanese", "Japanese"),
		};
	}

	public NsLanguageInfo[] data {
		get {
			return _data;
		}
	}

	/// <summary>
	/// Linear search by exact, case-sensitive code: "en" gives 1, while an unknown or null code
	/// gives -1.
	/// </summary>
	public int Get(string code){
		for( int i = 0; i < _data.Length; ++i ) {
			if( code == _data[i].code )
				return i;
		}
		return -1;
	}

	public class NsLanguageInfo
	{
		public string code;
		public string spriteName;
		public string labelText;
		public NsLanguageInfo(string c, string s, string l){
			code = c;
			spriteName = s;
			labelText = l;
		}
	};	
}
