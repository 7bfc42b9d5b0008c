/*
 * Placeholder scene that logs a warning on enter and keeps the base exit hook.
 */
using UnityEngine;

public class NsEmptyScene : NsBaseGameScene
{
    public override void OnEnter()
    {
        NsLog.Warning("Enter NsEmptyScene");
    }
}
