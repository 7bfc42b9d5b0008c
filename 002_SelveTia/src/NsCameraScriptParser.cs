/*
 * Rebuilds the caller's camera list from the decrypted CameraScript XML. The list is cleared, then
 * every INFO element under any INFO_LIST child of the root becomes one NsCameraScript, appended in
 * document order. Numbers and the control type go through NsStringUtil with 0 or FollowTarget as
 * the fallback argument, while KEY is copied as text.
 */
using System.Collections.Generic;
using System.Xml;

public class NsCameraScriptParser
{
	// 로드
	public static void Load(ref List<NsCameraScript> scriptList)
	{
		// 리스트 초기화
		scriptList.Clear();

		// 스크립트 로드
		System.Xml.XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/Camera/CameraScript");

		// 제일 부모 노드
		System.Xml.XmlElement root = doc.DocumentElement;

		// INFO 노드 리스트
		XmlNodeList nodeList = root.SelectNodes("INFO_LIST/INFO");

		for (int i = 0; i < nodeList.Count; ++i)
		{
			System.Xml.XmlElement elem = nodeList[i] as System.Xml.XmlElement;

			NsCameraScript script = new NsCameraScript();
			script.key = elem.GetAttribute("KEY");
			// The index is KEY's string hash, so two distinct keys can share an index, and string
			// hashes are not guaranteed to be equal across .NET runtimes.
			script.index = script.key.GetHashCode();
			script.dist = NsStringUtil.ToFloat( elem.GetAttribute("DISTANCE"), 0 );
			script.rotate.x = NsStringUtil.ToFloat( elem.GetAttribute("ROTATE_X"), 0 );
			script.rotate.y = NsStringUtil.ToFloat( elem.GetAttribute("ROTATE_Y"), 0 );
			script.rotate.z = NsStringUtil.ToFloat( elem.GetAttribute("ROTATE_Z"), 0 );
			script.zoomMin = NsStringUtil.ToFloat( elem.GetAttribute("ZOOM_MIN"), 0 );
			script.zoomMax = NsStringUtil.ToFloat( elem.GetAttribute("ZOOM_MAX"), 0 );
			script.mouseWheelSpeed = NsStringUtil.ToFloat( elem.GetAttribute("MOUSE_WHEEL_SPEED"), 0 );
			script.targetChangeSpd = NsStringUtil.ToFloat( elem.GetAttribute("TARGET_CHANGE_SPEED"), 0 );
			script.lookAtOffsetPosition.x = NsStringUtil.ToFloat( elem.GetAttribute("LOOK_AT_OFFSET_POSITION_X"), 0 );
			script.lookAtOffsetPosition.y = NsStringUtil.ToFloat( elem.GetAttribute("LOOK_AT_OFFSET_POSITION_Y"), 0 );
			script.lookAtOffsetPosition.z = NsStringUtil.ToFloat( elem.GetAttribute("LOOK_AT_OFFSET_POSITION_Z"), 0 );
			script.controlType = NsStringUtil.ToEnum<CameraControllType>( elem.GetAttribute("CONTROL_TYPE"), CameraControllType.FollowTarget );

			scriptList.Add(script);
		}
	}
}
