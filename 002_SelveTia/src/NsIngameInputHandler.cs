/*
 * In-game handler that registers no mappings, so Update and Reset only run the base logic on an
 * empty list.
 */
using UnityEngine;

public class NsIngameInputHandler : NsInputHandler
{
    #region Input
    public override void Initialize(NsExtendInputSetting inputSetting = null)
    {
    }
    #endregion

    #region update/Reset
    public override void Update()
    {
        base.Update();
    }

    public override void Reset()
    {
        base.Reset();
    }
    #endregion
}
