/*
 * Out-of-game handler that maps the "Cancel" and "ResetSave" axes to empty callbacks, each with
 * key define KD_NONE. It is called from the input manager with no setting, so neither mapping is
 * key-up-only, repeats while held or has a repeat delay.
 */
using UnityEngine;

public class NsOutgameInputHandler : NsInputHandler
{
    public override void Initialize(NsExtendInputSetting inputSetting)
    {
        _inputMappingList.Add(new NsInputMappingData(inputSetting
                                                      , "Cancel"
                                                      , OnEscape));

        _inputMappingList.Add(new NsInputMappingData(inputSetting
                                                      , "ResetSave"
                                                      , OnResetSave));

    }
    #region Execute
    //KeyDefine <- NONE
    public void OnEscape(KeyState keyState, KeyDefine keyDefine, float axisValue)
    {

    }

    public void OnResetSave(KeyState keyState, KeyDefine keyDefine, float axisValue)
    {

    }
    #endregion
}
