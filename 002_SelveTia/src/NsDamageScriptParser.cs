using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Parses the damage table into a map keyed by INDEX.
/// </summary>
public class NsDamageScriptParser
{
	#region 함수

	/// <summary>
	/// 해당 Xml을 Parsing하여 map에 저장
	/// </summary>
	public static bool Load(ref Dictionary<int, NsDamageScript> damageMap)
	{
		// 초기화
		damageMap.Clear();

		// 파일 스트림을 열어 읽는다
		System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Damage");

		// root 노드 
		System.Xml.XmlElement root = doc.DocumentElement;


		// INFO_LIST must exist, or the SelectNodes call below throws.
		System.Xml.XmlNode infoListNode = root.SelectSingleNode("INFO_LIST");

		// INFO 노드 리스트
		XmlNodeList nodeList = infoListNode.SelectNodes("INFO");

		// 리스트 수 만큼 순환
		for (int i = 0; i < nodeList.Count; i++)
		{
			// INFO 엘리먼트
			System.Xml.XmlElement xmlElement = nodeList[i] as System.Xml.XmlElement;

			// 스크립트
			NsDamageScript script = new NsDamageScript();

			// 인덱스
			script.index = NsStringUtil.ToInt(xmlElement.GetAttribute("INDEX"), 0);

			// 메모
			script.comment = xmlElement.GetAttribute("COMMENT");

			// 공격력
			script.damage = NsStringUtil.ToFloat(xmlElement.GetAttribute("DAMAGE"), 0);

			//// 포스
			script.forceY = NsStringUtil.ToFloat(xmlElement.GetAttribute("FORCE_Y"), 0);

			//// 포스
			script.forceZ = NsStringUtil.ToFloat(xmlElement.GetAttribute("FORCE_Z"), 0);

			//// 포스 
			script.forceDistance = NsStringUtil.ToFloat(xmlElement.GetAttribute("FORCE_DISTANCE"), 0);

			// 포스 
			script.forceHeight = NsStringUtil.ToFloat(xmlElement.GetAttribute("FORCE_HEIGHT"), 0);

			//// 포스 시간
			script.forceTime = NsStringUtil.ToFloat(xmlElement.GetAttribute("FORCE_TIME"), 0);

			//// 포스 가속
			script.forceAccel = NsStringUtil.ToFloat(xmlElement.GetAttribute("FORCE_ACCELATION"), 0);

			// 스터 지속시간
			script.stiffDuration = NsStringUtil.ToFloat(xmlElement.GetAttribute("STIFF_DURATION"), 0);

			// 히트 사운드
			script.hitSound = xmlElement.GetAttribute("HIT_SOUND");

			// 추가
			damageMap.Add(script.index, script);
		}

		// When this returns, it is always true. Failures show up as exceptions instead.
		return true;
	}

	#endregion
}
