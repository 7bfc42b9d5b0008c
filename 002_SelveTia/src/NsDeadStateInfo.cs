using UnityEngine;

/// <summary>
/// How a character died, read when it enters the dead state.
/// </summary>
public struct NsDeadStateInfo
{
	public bool isCrazyHit;
	public bool isDeadBySystem;													// 시스템에서 강제 죽음
}
