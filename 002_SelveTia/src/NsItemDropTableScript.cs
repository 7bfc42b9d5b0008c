/*
 * Serializable drop table entry that maps an index to a random table index for the editor.
 */
using UnityEngine;

[System.Serializable]
public class NsItemDropTableScript
{
    // 인덱스
    [NsEditorUIAttribute("INDEX", true, isDisable=true)]
    public int index;

	[NsEditorUILinkAttribute("랜덤 테이블 인덱스", typeof(NsItemDropTableScript), "OnRandomTableEditorLink", tooltip = "랜덤 테이블")]
	// 랜덤 테이블 인덱스
	public int randomTableIndex;
}
