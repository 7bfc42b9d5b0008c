/*
 * Holds one camera shake entry: travel distance, speed, start time, duration and direction. Editor
 * attributes label each field, and INDEX is shown but disabled.
 */
using UnityEngine;

public class NsCameraShakeScript
{
	// INDEX
	[NsEditorUIAttribute("INDEX", true, isDisable = true)]
	public int index;

	// 이름
	[NsEditorUIAttribute("NAME", true)]
	public string name;

	// 이동 거리.
	[NsEditorUIAttribute("이동 거리", true)]
	public float length;

	// 속력
	[NsEditorUIAttribute("속력", true)]
	public float velocity;

	// 발동 시간
	[NsEditorUIAttribute("발동 시간", true)]
	public float startTime;

	// 유지 시간
	[NsEditorUIAttribute("유지 시간", true)]
	public float maxTime;

	// 방향
	[NsEditorUIAttribute("방향", true)]
	public NsShakeDir shakeDir;
}
