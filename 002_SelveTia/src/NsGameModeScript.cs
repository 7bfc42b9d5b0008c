using System.Collections.Generic;
using UnityEngine;

// 게임모드 스크립트
[System.Serializable]
public class NsGameModeScript
{
	// 인덱스
	[NsEditorUIAttribute("INDEX", true, isDisable = true)]
	public int index;

	// 이름
	[NsEditorUIAttribute("NAME", true)]
	public string name;

	// 팀전 여부
	[NsEditorUIAttribute("팀전", true)]
	public bool isTeam;

	// UI SCENE
	[NsEditorUIAttribute("사용할 UI SCENE", true)]
	public UIsceneType uiScene;

	// 최대 인원
	[NsEditorUIAttribute("최대 인원", true)]
	public uint maxUser;

	// 킬 카운트
	[NsEditorUIAttribute("KILL_COUNT", true)]
	public uint killCount;

	// 게임 시간
	[NsEditorUIAttribute("게임 시간", true)]
	public float gameTime;

	// 게임 포인트
	[NsEditorUIAttribute("게임 포인트", true)]
	public int maxPoint;

	// 라이프 포인트
	[NsEditorUIAttribute("라이프 포인트", true)]
	public int maxLife;

	// NPC 랜덤 젠 여부
	[NsEditorUIAttribute("NPC 랜덤 젠", true)]
	public bool isNpcRandGen;

	// 룰 정보
	public Dictionary<GameRule, bool> ruleMap = new Dictionary<GameRule, bool>();
}
