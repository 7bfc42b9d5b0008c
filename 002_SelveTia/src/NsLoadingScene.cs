/*
 * Shows loading progress while the loading manager loads the reserved scene, then switches to that
 * scene. OnEnter starts loading and resets the progress bar. Update mirrors the loading rate each
 * frame and, once the rate reaches 1, starts UpdateAfterFade a single time; that coroutine fades
 * out for the play scene, waits, hides the loading screen and changes scene.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

public class NsLoadingScene : NsBaseGameScene
{
    /// <summary>
    /// Guards the one-time start of UpdateAfterFade, since Update keeps seeing a rate of 1 on every
    /// frame after loading ends.
    /// </summary>
    private bool _isFadeEffect;

    public override void OnEnter()
    {
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.DisableHorizonTexture();
            
        if(NsSingletonManaged<NsLoadingManager>.instance.ReservedScene == SceneType.PlayScene)
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.EnableLoadingScreen(true);
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetFadeIn(0.5f);
        }
            
        NsSingletonManaged<NsLoadingManager>.instance.ProcessLoading();

        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetLoadingProgress(0);
            
        _isFadeEffect = false;
    }

    public override void OnExit()
    {
        
    }
		
    private void Update()
    {
        float rate = NsSingletonManaged<NsLoadingManager>.instance.GetLoadingRate();
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetLoadingProgress(rate);

        if (NsMath.Approximately(1.0f, rate, float.Epsilon) && _isFadeEffect == false)
        {
            _isFadeEffect = true;
            NsCoroutine.RunCoroutine(UpdateAfterFade(0.5f));
        }        
    }

    private System.Collections.Generic.IEnumerator<float> UpdateAfterFade(float time)
    {
        if(NsSingletonManaged<NsLoadingManager>.instance.ReservedScene == SceneType.PlayScene)
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetFadeOut(time);
        }

        yield return NsCoroutine.WaitForSeconds(time);
            
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.EnableLoadingScreen(false);

        SceneType nextScene = NsSingletonManaged<NsLoadingManager>.instance.ReservedScene;
        // MaxScene is treated as no reserved scene, so no scene change happens.
        if (nextScene != SceneType.MaxScene)
        {
            NsSingletonBehaviour<NsSceneManager>.instance.ChangeScene(nextScene);
        }
    }
}
