/*
 * Scene whose OnEnter override does nothing when the scene is entered.
 */
using UnityEngine;

public class NsMainScene : NsBaseGameScene
{
    public override void OnEnter()
    {
    }
}
