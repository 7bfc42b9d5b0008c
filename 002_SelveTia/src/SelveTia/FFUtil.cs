/*
 * Static helpers used across the UI and game code. They cover recursive transform, material and
 * layer handling over object hierarchies, random rolls with inclusive bounds, vector and angle
 * math, creating objects by type name through reflection, and BinaryFormatter serialization to
 * bytes or Base64 PlayerPrefs strings. They also check the highest placeholder index in a format
 * string and compare the screen's aspect ratio with 16:9.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace SelveTia
{
	public static class FFUtil
	{
		//--------------------------------------------------------------
		// Transform
		//--------------------------------------------------------------
		public static Transform GetTransformByName(Transform current, string name)
		{
			// Depth-first pre-order search. The name test comes first, so an empty name returns
			// current itself; null means no match anywhere below.
			if(current.name == name)
			{
				return current;
			}
			
			if(name == string.Empty)
				return current;
			
			for(int i = 0; i < current.childCount; ++i)
			{
				Transform result = GetTransformByName(current.GetChild(i), name);
				if(result != null)
					return result;
			}
			return null;
		}
		
		public static void GetAllTransformsByName(Transform current, string name, List<Transform> result)
		{
			// Appends every match to result without clearing it first.
			if(current.name == name)
				result.Add(current);
			
			for(int i = 0; i < current.childCount; ++i)
			{
				GetAllTransformsByName(current.GetChild(i), name, result);
			}
		}
		
		//--------------------------------------------------------------
		// AttachNode
		//--------------------------------------------------------------
		public static void AttachNode(string dummyName, Transform parent, Transform child)
		{
			Transform dummyTr = GetTransformByName(parent, dummyName);
			if(null == dummyTr)
			{
				Debug.Log(string.Format("Not Find Dummy! {0}", dummyName));
				return ;
			}
			
			// Reparents the child and resets its local transform so it sits exactly at the dummy's
			// origin. A missing dummy only logs and leaves the child unchanged.
			child.parent = dummyTr;
			child.localPosition = Vector3.zero;
			child.localRotation = Quaternion.identity;
			child.localScale = Vector3.one;
		}
		
		//--------------------------------------------------------------
		// GetMaterialByName
		//--------------------------------------------------------------
		public static Material GetMaterialByName(GameObject current, string name)
		{
			// Renderers need an exact name match on sharedMaterial. Returning .material gives that
			// renderer its own material instance.
			if(null != current.GetComponent<Renderer>() && null != current.GetComponent<Renderer>().sharedMaterial && 
			   current.GetComponent<Renderer>().sharedMaterial.name == name)
			{
				return current.GetComponent<Renderer>().material;
			}
			
			ParticleRenderer particle = current.GetComponent<ParticleRenderer>();
			// Particle renderers match when the name appears anywhere in the material name.
			if(null != particle && null != particle.material && particle.material.name.IndexOf(name) != -1)
			{
				return current.GetComponent<Renderer>().material;
			}
			
			for(int i = 0; i < current.transform.childCount; ++i)
			{
				Material material = GetMaterialByName(current.transform.GetChild(i).gameObject, name);
				if(material != null)
					return material;
			}
			return null;
		}
		
		//--------------------------------------------------------------
		// Object Settings
		//--------------------------------------------------------------
		public static void ChangeLayer(GameObject targetObject, int layer)
		{
			// Applies the layer to the object and recursively to every descendant.
			if(targetObject == null)
			{
				Debug.Log(string.Format("ChangeLayer null Object! = {0}", targetObject));
				return ;
			}
			
			targetObject.layer = layer;
			for(int i = 0; i < targetObject.transform.childCount; ++i)
			{
				GameObject childObject = targetObject.transform.GetChild(i).gameObject;
				if(childObject == null)
					continue;
				
				ChangeLayer(childObject, layer);
			}
		}
		
		//--------------------------------------------------------------
		// Math Functions.
		//--------------------------------------------------------------
		const int chanceMaxValue = 1000000;
		public static bool IsSuccessChance(float chanceValue)
		{
			if(chanceValue == 0.0f)
				return false;
			// chanceValue is a percentage scaled to 0..1,000,000. For 25 this gives 250000, and
			// the roll over 0..1000000 inclusive succeeds for 250001 of 1000001 outcomes. 100
			// always succeeds; 0 is rejected above, since a roll of 0 would otherwise pass.
			int chanceResult = (int) (chanceValue * (chanceMaxValue * 0.01f));
			int randResult = UnityEngine.Random.Range(0, chanceMaxValue + 1);
			if(randResult <= chanceResult)
				return true;
			return false;
		}
		
		public static float GetRandomFloatValue(float start, float end)
		{
			int s = (int) (start * 100);
			int e = (int) (end * 100);
			// Works in hundredths with both ends inclusive. For 1.5..2.0 the range is Range(150,
			// 201), giving 1.50..2.00. Casting truncates rather than rounds.
			int result = UnityEngine.Random.Range(s, e + 1);
			return (float) result / 100.0f;
		}
		
		public static int GetRandomIntValue(int start, int end)
		{
			// The integer Random.Range excludes its maximum, so the +1 makes end reachable.
			return UnityEngine.Random.Range(start, end+1);
		}
		
		public static Vector3 Bezier3(Vector3 p1, Vector3 p2, Vector3 p3, float mu)
		{
			float mum1, mum12, mut2;
			Vector3 p;

			mut2 = mu * mu;
			mum1 = 1 - mu;
			mum12 = mum1 * mum1;
			// Quadratic Bézier: mu 0 gives p1, mu 1 gives p3, and mu 0.5 gives 0.25·p1 + 0.5·p2 +
			// 0.25·p3; p2 pulls the curve.
			p.x = p1.x * mum12 + 2 * p2.x * mum1 * mu + p3.x * mut2;
			p.y = p1.y * mum12 + 2 * p2.y * mum1 * mu + p3.y * mut2;
			p.z = p1.z * mum12 + 2 * p2.z * mum1 * mu + p3.z * mut2;
			return p;
		}
		
		public static double GetDegreeBetweenTwoVectors(Vector3 view1, Vector3 view2, bool useUI = false)
		{
			Vector3 v1 = view1;
			Vector3 v2 = view2;
			v1.Normalize();
			v2.Normalize();
			
			// Acos gives 0..180 degrees between the normalized vectors.
			double deltaAngle = System.Math.Acos(Vector3.Dot(v1, v2));
			deltaAngle = deltaAngle * 180.0 / System.Math.PI;
			float resultValue = 0.0f;
			if(useUI)
             resultValue = Vector3.Cross(v1, v2).z;
            else
             resultValue = Vector3.Cross(v1, v2).y;			
			// A negative cross component (z for UI, y otherwise) flips the angle into 180..360, so
			// 90° becomes 270°.
			if(resultValue < 0)
			{
				deltaAngle *= -1.0;
				deltaAngle += 360.0;
			}
			
			// Keeps the result in [0, 360) and maps exactly 360 back to 0.
			if(0.0 > deltaAngle)
				deltaAngle += 360.0;
			else if(deltaAngle >= 360.0)
				deltaAngle -= 360.0;
			
			return deltaAngle;
		}
		
	 	public static float Linear(float v0, float v1, float t)
	 	{
			// Unclamped linear interpolation: t outside 0..1 extrapolates.
			return v0*(1.0f-t)+v1*t;
		}
		
		//------------------------------------------------------------------------
		// Instance 생성.
		//------------------------------------------------------------------------
		static public void CreateInstanceToString<T>(ref T instance, string classMame)
		{
			System.Reflection.Assembly asse  = typeof(T).Assembly;
			// Looks up the type only in the assembly that defines T, by case-sensitive full name.
			// A missing type leaves instance null and logs an error.
			instance = (T)asse.CreateInstance(classMame, false, System.Reflection.BindingFlags.ExactBinding, null, null, null, null);
			if(instance == null)
			{
				Debug.LogError(string.Format("{0} Class not Found!", classMame));
			}
		}
		
		//--------------------------------------------------------------------------
		// 오브젝트를 바이트 배열롤 변환.
		//--------------------------------------------------------------------------
		public static byte[] ObjectToByte(object st)
    	{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();

			formatter.Serialize(ms, st);						// 바이트 배열로 직렬화
			// GetBuffer returns the stream's whole internal buffer, which can be longer than the
			// serialized data.
			return ms.GetBuffer();
		}

		//-----------------------------------------------------------------------
		// 바이트로 직렬화된 오브젝트를 오브젝트로 변환.
		//-----------------------------------------------------------------------
		public static object ByteToObject(byte[] by)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(by);
			return formatter.Deserialize(ms);
		}

		//------------------------------------------------------------------------
		// Player Prefs에 오브젝트 정보를 저장.
		//------------------------------------------------------------------------
		public static void SaveBinaryFormat(string key, object data)
		{
			BinaryFormatter f = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();

			f.Serialize(ms, data);
			// Stores the whole buffer as Base64 under the key, in the same form LoadBinaryFormat
			// reads back.
			PlayerPrefs.SetString(key, Convert.ToBase64String(ms.GetBuffer()));
		}

		//-------------------------------------------------------------------------
		// Player prefs에 키가 있는지 체크.
		//-------------------------------------------------------------------------
		public static bool IsExistPlayerPrefs(string key)
		{
		    // PlayerPrefs.GetString returns an empty string for a missing key, so a stored empty
		    // string also counts as missing.
		    string value = PlayerPrefs.GetString(key);
		    if(value != null && 0 < value.Length)
		        return true;
		    return false;
		}
		
		//-------------------------------------------------------------------------
		// Player Prefs에서 정보 불러오기.
		//-------------------------------------------------------------------------
		public static object LoadBinaryFormat(string key)
		{
			string value = PlayerPrefs.GetString(key);

			// Returns null for a missing or empty key instead of trying to deserialize.
			if (value == null || value == string.Empty)
			{
				return null;
			}

			BinaryFormatter f = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(Convert.FromBase64String(value));
			return f.Deserialize(ms);
		}
		
		public static void DeleteBinaryFormat(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static bool IsBinaryFormat(string key)
		{
			string value = PlayerPrefs.GetString(key);

			if (value == null || value == string.Empty)
			{
				return false;
			}

			return true;
		}
		
		//------------------------------------------------------------------------
		// 입력 값에 대한 체크.
		//------------------------------------------------------------------------
		public static bool CheckStringArgument(string checkStr, int arguNum)
		{
			string temp;
			
			temp = checkStr;
			int maxValue = 0;
			
			// Removes escaped braces and splits on { and }, so the odd positions hold placeholder
			// bodies. "{0} of {2:N0}" splits into "", "0", " of ", "2:N0", "".
			string[] splitTemp =
				temp.Replace("{{",string.Empty).Replace("}}",string.Empty).Split("{}".ToCharArray() );
			
			for (int i = 1; i < splitTemp.Length-1; i+=2) 
			{
				int convertValue;
				// Keeps only the index before any ',' or ':' suffix, so "2:N0" yields 2.
				if (int.TryParse (splitTemp[i].Split(',')[0].Split(':')[0], out convertValue))
				{
					if (maxValue < convertValue)
					{
						maxValue = convertValue;
					}
				}
			}
			
			// Compares the highest index, not the count, with arguNum. For the example above this
			// is true only when arguNum is 2; text with no placeholders matches 0.
			if (maxValue == arguNum) {
				return true;
			} else {
				return false;
			}
		}
		
		//--------------------------------------------------------------------------
		// Log !
		//--------------------------------------------------------------------------
		public static void Log(string format, params object[] argument)
		{
			Debug.Log(string.Format(format, argument));
		}
		
		//------------------------------------------------------------------------
		// 종횡비를 리턴합니다.
		//------------------------------------------------------------------------
		public static float GetResolutionValue()
		{
			if(IsOverResoultion())
			{
				float fixedRatio = 16.0f/9.0f; // 16 : 9
				float ratio = (float)Screen.width/Screen.height;
				// On screens wider than 16:9, width/height is divided by 16/9. For 2400x1080 that
				// is 2.222 / 1.778 = 1.25.
				float fixedValue = ratio / fixedRatio;
				return fixedValue;
			}
			else
			{
				float fixedRatio = 9.0f/16.0f; // 16 : 9
				float ratio = (float)Screen.height/Screen.width;
				// Otherwise height/width is divided by 9/16. 1280x960 gives 0.75 / 0.5625 ≈ 1.33,
				// and exactly 16:9 gives 1.
				float fixedValue = ratio / fixedRatio;
				return fixedValue;
			}
		}

		//------------------------------------------------------------------------
		// 16:9 이상인지 확인.
		//------------------------------------------------------------------------
		public static bool IsOverResoultion()
		{
			float fixed16_9 = 16.0f / 9.0f;
			float ratio = (float)Screen.width/Screen.height;
			// The comparison is strict, so exactly 16:9 counts as not over.
			if(ratio > fixed16_9)
			{
				return true;
			}
			return false;
		}
		
        /// <summary>
        /// The constants are 180/π and π/180.
        /// </summary>
        public static float ToDegree(float radian) { return radian * 57.29578f; }
        public static float ToRadian(float degree) { return degree * 0.0174532924f; }
        /// <summary>
        /// Yaw rotation about the world up axis; QuatToDir turns it back into a forward direction.
        /// </summary>
        public static Quaternion AngleToQuat(float angle) { return Quaternion.AngleAxis(angle, Vector3.up); }
        public static Vector3 QuatToDir(Quaternion quat) { return quat * Vector3.forward; }
        public static float CalcRot(Vector3 lhs, Vector3 rhs)
        {
            // Returns radians in [-π, π], signed by the cross product's y. Inputs are expected to
            // be unit vectors, because the dot product is used directly as a cosine.
            float angle = Mathf.Acos(Vector3.Dot(lhs, rhs));
            if (Vector3.Cross(lhs, rhs).y < 0.0f)
            {
                angle = -angle;
            }
            return angle;
        }
        public static float CalcHemisphereMoveValue(float velocity, float regist, float accumTime)
        {
            // Displacement under constant acceleration, with regist as the acceleration. Velocity
            // 10, regist -4 and time 2 give 20 - 8 = 12.
            return velocity * accumTime + regist * 0.5f * accumTime * accumTime;
        }
	}
}
