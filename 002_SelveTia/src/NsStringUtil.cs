/*
 * Parsing helpers that turn data strings into numbers, booleans, enums, vectors and int arrays,
 * each returning the given default when the string is null or empty. The numeric and bool parsers
 * log a warning when a string cannot be parsed. ToEnum returns the default on a failed parse
 * without logging, but throws when T is not an enum. The class also joins int sequences into
 * comma-separated text and measures label width with the current GUI skin.
 */
using UnityEngine;

public static class NsStringUtil
{
	public static int ToInt(string str, int defalutValue = 0)
	{
        int temp = defalutValue;
		// Null or empty input returns the default without logging.
		if (false == string.IsNullOrEmpty(str))
		{
			if (false == int.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}

		return temp;
	}

	public static byte ToByte(string str, byte defalutValue = 0)
	{
		byte temp = defalutValue;
		if (false == string.IsNullOrEmpty(str))
		{
			if (false == byte.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}

		return temp;
	}

	public static uint ToUInt(string str, uint defalutValue = 0)
	{
		uint temp = defalutValue;
		if (false == string.IsNullOrEmpty(str))
		{
			if (false == uint.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}

		return temp;
	}
    
    public static float ToFloat(string str, float defalutValue = 0.0f)
	{
        float temp = defalutValue;
		if (false == string.IsNullOrEmpty(str))
		{
			if (false == float.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}
		
		return temp;
	}

	public static bool ToBoolean(string str, bool defalutValue = false)
	{
		bool temp = defalutValue;
		if (false == string.IsNullOrEmpty(str))
		{
			if (false == bool.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}

		return temp;
	}

	public static Vector3 ToVector3(string str)
	{
		// Expects "x,y,z"; for example, "1.5,2,3" reads x from "1.5", y from "2" and z from "3".
		Vector3 result = Vector3.zero;
		if (false == string.IsNullOrEmpty(str))
		{
			int start = 0;
			int end = str.IndexOf(',', start);
			// Substring's second argument is a length; passing end works for x only because start
			// is 0.
			result.x = ToFloat(str.Substring(start, end), 0.0f);
			
			start = end + 1;
			end = str.IndexOf(',', start);
			result.y = ToFloat(str.Substring(start, end - start), 0.0f);
			
			start = end + 1;
			// Everything after the second comma becomes z.
			result.z = ToFloat(str.Substring(start, str.Length - start), 0.0f);
		}

		return result;
	}

	public static T ToEnum<T>(string str)
	{
		// With no default given, default(T) for an enum is the member with value 0.
		return ToEnum(str, default(T));
	}

	public static T ToEnum<T>(string str, T defalutValue)
	{
		if (false == typeof(T).IsEnum) {
			throw new System.ArgumentException(string.Format("Parse Warning: '{0}'은 Enum이 아닙니다.", typeof(T).ToString()));
		}

		T temp = defalutValue;
		if (true == string.IsNullOrEmpty(str)) {
			return temp;
		}

		try
		{
			// Enum.Parse here is case-sensitive and also accepts numeric strings.
			return (T)System.Enum.Parse(typeof(T), str);
		}
		catch(System.Exception)
		{
			return defalutValue;
		}
	}

	public static decimal ToDecimal(string str, decimal defalutValue = 0.0m)
	{
		decimal temp = defalutValue;
		if(false == string.IsNullOrEmpty(str))
		{
			if(false == decimal.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}
		return temp;
	}

	public static ulong ToULong(string str, ulong defalutValue = 0)
	{
		ulong temp = defalutValue;
		if (false == string.IsNullOrEmpty(str))
		{
			if (false == ulong.TryParse(str, out temp))
			{
				NsLog.Warning("Parse Warning: '{0}'은 유효하지 않은 값 입니다.", str);
			}
		}

		return temp;
	}

	public static float CalcWidth(string str)
	{
		// GUI.skin is meant to be read from inside OnGUI.
		return GUI.skin.label.CalcSize(new GUIContent(str)).x;
	}

	public static string FromArray(int[] array)
	{
		string[] temp = new string[array.Length];
		for (int i = 0; i < array.Length; i++)
        {
			temp[i] = array[i].ToString();
		}
		
		// For example, {1,2,3} becomes "1,2,3", the format that ToArray reads back.
		return string.Join(",", temp);
	}

	public static string FromArray(System.Collections.Generic.List<int> array)
	{
		string[] temp = new string[array.Count];
		for (int i = 0; i < array.Count; i++)
		{
			temp[i] = array[i].ToString();
		}
		
		return string.Join(",", temp);
	}

	public static int[] ToArray(string temp)
	{
		if(temp == null)
		{
			return null;
		}

		// Each piece goes through ToInt, so empty pieces become 0; an empty string yields the
		// one-element array {0}.
		string[] strArray = temp.Split(new char[] { ',' });
		int[] intArray = new int[strArray.Length];

		for (int i = 0; i < intArray.Length; ++i)
		{
			intArray[i] = ToInt(strArray[i], 0);
		}
		return intArray;
	}
}
