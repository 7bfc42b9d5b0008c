/*
 * Scene whose OnEnter override does nothing when the scene is entered.
 */
using UnityEngine;

public class NsLobbyScene : NsBaseGameScene
{
    public override void OnEnter()
    {
            
    }
}
