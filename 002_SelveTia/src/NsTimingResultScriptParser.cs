using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class NsTimingResultParser
{	
	//---------------------------------------------------------------------------------------------
	public static void Load(ref List<NsTimingResultScript> scriptList)
	{
		scriptList.Clear();
		
		XmlDocument doc = NsSecurity.LoadXmlDecrypt("ScriptEncrypted/TimingResult");
		
		XmlElement xmlRoot = doc.DocumentElement;
		
		XmlNode rootNode = xmlRoot.SelectSingleNode("INFO_LIST");
		
		XmlNodeList nodeList = rootNode.SelectNodes("INFO");
		for(int i = 0;i < nodeList.Count;i++)
		{
			XmlElement element = nodeList[i] as XmlElement;
			
			NsTimingResultScript script = new NsTimingResultScript();
			script.name = element.GetAttribute("NAME");
			script.timeRate = NsStringUtil.ToFloat(element.GetAttribute("TIMERATE"), 0f);
			// FRAME is a count of frames. For example, 3 frames gives 3 * NsDefine.FrameTime
			// seconds.
			script.frameTime = NsStringUtil.ToInt(element.GetAttribute("FRAME"), 0) * NsDefine.FrameTime;

			// These defaults differ from the constructor's: a missing SCORE or COMBO gives 1,
			// while the constructor sets 0. isSuccess is not read from the file and stays true.
			script.score = NsStringUtil.ToUInt(element.GetAttribute("SCORE"), 1u);
			script.combo = NsStringUtil.ToInt(element.GetAttribute("COMBO"), 1);
			script.damageAmplify = NsStringUtil.ToFloat(element.GetAttribute("DAMAGEAMPLIFY"), 1f);
			script.isCritical = NsStringUtil.ToBoolean( element.GetAttribute("ISCRITICAL") , false );
			script.isShowUI = NsStringUtil.ToBoolean( element.GetAttribute("ISSHOWUI") , false );

			scriptList.Add(script);
		}
	}
}

/// <summary>
/// One timing-judgement grade: how close an input came to the target time, and the score, combo and
/// damage it grants.
/// </summary>
public class NsTimingResultScript
{
	public string name;				// ex ) 좋았어, 나이스, MEAT PERFECT~!
	public float timeRate;			// 목표 시간에 따른 시간비율
		
	//------
	public float frameTime;			// 프레임의 시간, 프레임 wait의 경우에만 해당
	public float damageAmplify;		// wait 에 의해서 데미지가 변경될 때의 비율
	public uint score;				// wait 결과에 따른 점수
	public int combo;				// wait 결과에 따른 콤보
	public bool isCritical;			// 치명타 여부
	public bool isSuccess;			// 성공인가
	public bool isShowUI;			// String을 프린트 할지 여부

	public NsTimingResultScript()
	{
		timeRate = 0f;

		frameTime = 0f;
		damageAmplify = 1f;
		score = 0;
		combo = 0;
		isCritical = false;
		isSuccess = true;
		isShowUI = false;
	}
}
