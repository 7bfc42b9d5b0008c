/*
 * A logo scene UI that tags itself with SceneType.LogoScene and stretches its "back" texture to
 * the UI screen size held by its base class.
 */
using UnityEngine;

public class NsLogoSceneUI : NsSceneUI
{
    //--------------------------------------------------------------------------------
    protected override void Awake()
	{
		base.Awake();

        targetScene = SceneType.LogoScene;

        // The size fields are read after base.Awake, which is the only point where this class can
        // use them.
        UITexture bg = _uiRoot.transform.FindUI<UITexture>("back");
        bg.width = _uiScreenWidth;
        bg.height = _uiScreenHeight;
	}

	//--------------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
	}
}
