/*
 * Symmetric encryption helpers built on TripleDES in ECB mode, using a key set by SetKey as the
 * MD5 hash of a passphrase. SetKey must run before any encrypt or decrypt call, because all of
 * them read the shared static key. Higher-level methods serialize objects with BinaryFormatter and
 * encrypt strings or text assets into .bytes files under Assets/Resources/ScriptEncrypted. Other
 * methods load Resources text assets back as decrypted bytes or as an XmlDocument.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;


// 보안과 관련된 Util집입니다. 예를 들면 encoding / decoding 등 -
public class NsSecurity
{
	private static byte[] _key = null;

	// 암. 복호화에 사용되는 키를 셋팅합니다.
	public static void SetKey(string key)
	{
		MD5 md5 = new MD5CryptoServiceProvider();
		// MD5 yields 16 bytes, which TripleDES accepts as a two-part key length.
		_key = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
	}

	// encrypt
	public static byte[] EncryptDES(byte[] data)
	{
		TripleDES tripleDES = new TripleDESCryptoServiceProvider();
		tripleDES.Key = _key;
		// ECB uses no IV, so decryption needs only the same key. With the provider's default PKCS7
		// padding, output is rounded up to whole 8-byte blocks, e.g. 10 input bytes encrypt to 16.
		tripleDES.Mode = System.Security.Cryptography.CipherMode.ECB;
		
		ICryptoTransform ctTransform = tripleDES.CreateEncryptor();
		return ctTransform.TransformFinalBlock(data, 0, data.Length);
	}

	// decrypt
	public static byte[] DecryptDES(byte[] data)
	{
		TripleDES tripleDES = new TripleDESCryptoServiceProvider();
		tripleDES.Key = _key;
		tripleDES.Mode = System.Security.Cryptography.CipherMode.ECB;
		
		ICryptoTransform ctTransform = tripleDES.CreateDecryptor();
		return ctTransform.TransformFinalBlock(data, 0, data.Length);
	}

	public static byte[] EncryptDESMemory(object data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream mem = new MemoryStream();
		binaryFormatter.Serialize(mem, data);

		return NsSecurity.EncryptDES(mem.GetBuffer());
	}

	public static object DecryptDESMemory(byte[] data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream mem = new MemoryStream(NsSecurity.DecryptDES(data));

		return binaryFormatter.Deserialize(mem);
	}
	
	// scriptFile을 암호화 시킨 파일을 생성합니다.
	public static void SaveScriptEncrypt(string relPath, string fileName)
	{
		TextAsset textAsset = Resources.Load(relPath + fileName) as TextAsset;
		// The text becomes bytes through Encoding.Default, so whoever reads the decrypted file
		// must decode it with the same encoding.
		byte[] buffer = Encoding.Default.GetBytes(textAsset.text);
		byte[] result = NsSecurity.EncryptDES(buffer);
		
		// The path is built with backslashes from the current working directory, which in the
		// editor is the project folder. FileMode.Create overwrites any existing file with the same
		// name.
		FileStream fs = new FileStream(Directory.GetCurrentDirectory() + 
		                               string.Format("\\Assets\\Resources\\ScriptEncrypted\\{0}.bytes", fileName), FileMode.Create);
		
		fs.Write(result, 0, result.Length);
		fs.Close();
	}

	// 문자열을 암호화하여 저장 합니다.
	public static void SaveEncryptFromString(string targetString, string fileName)
	{
		byte[] buffer = Encoding.Default.GetBytes(targetString);
		byte[] result = NsSecurity.EncryptDES(buffer);

		FileStream fileStream = new FileStream(Directory.GetCurrentDirectory() + string.Format("\\Assets\\Resources\\ScriptEncrypted\\{0}.bytes", fileName), FileMode.Create);

		fileStream.Write(result, 0, result.Length);
		fileStream.Close();
	}

	// 압호화 된 xml파일을 읽어서 XmlDocument를 만듭니다.
	public static XmlDocument LoadXmlDecrypt(string fileName)
	{
		// Resources.Load takes a path relative to a Resources folder, without extension; a missing
		// asset, or one that is not a TextAsset, returns null here.
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		if (null == textAsset)
		{
			return null;
		}

		// The asset's raw bytes, not its text, are decrypted, matching the .bytes files written by
		// the save methods.
		byte[] result = NsSecurity.DecryptDES(textAsset.bytes);
		MemoryStream stream = new MemoryStream(result);
		
		XmlDocument xmlDoc = new XmlDocument();
		// A null XmlResolver stops Load from resolving external entities or DTDs.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(stream);
		
		return xmlDoc;
	}

	// 압호화 된 파일을 읽어서 byte배열을 만듭니다.
	public static byte[] LoadBytesDecrypt(string fileName)
	{
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		if(null == textAsset)
		{
			return null;
		}

		return NsSecurity.DecryptDES(textAsset.bytes);
	}
}
