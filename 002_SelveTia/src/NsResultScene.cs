using UnityEngine;

public class NsResultScene : NsBaseGameScene
{
    public override void OnEnter()
    {
        // The loading flow faded the screen out before the change.
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetFadeIn(0.5f);
        Time.timeScale = 1f;
    }
}
