using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One axis binding. Its settings come from NsExtendInputSetting, and NsInputHandler.Update keeps
/// its press state.
/// </summary>
public class NsInputMappingData
{
    public delegate void Execute(KeyState keyState, KeyDefine keyDefine, float axisValue);
    //enum이나 string으로 키 설정에 맞춰서 넣어줄 AXIS 이름
    public string axisName;
    public bool isOnlyKeyUp;
    public bool checkPressing;
    public Execute excute;
    public KeyDefine keyDefine;

    public bool isPressed;
    public float axisValue;
    public float pressTime;
    public float repeatKeyDelayTimeLimit;

    //초기에 설정할 값
    public NsInputMappingData(NsExtendInputSetting inputsetting, string axisName, Execute execute, KeyDefine keyDefine = KeyDefine.KD_NONE)
    {
        this.axisName = axisName;
        excute = execute;
        this.keyDefine = keyDefine;

        if (null != inputsetting)
        {
            isOnlyKeyUp = inputsetting.IsOnlyKeyUp(axisName);
            checkPressing = inputsetting.IsCheckPressing(axisName);
            repeatKeyDelayTimeLimit = inputsetting.GetRepeatDelayTime(axisName);
        }
        else
        {
            isOnlyKeyUp = false;
            checkPressing = false;
            // With no setting, Pressed fires once per press with no repeat delay.
            repeatKeyDelayTimeLimit = 0f;
        }
    }

    public void Reset()
    {
        // Only pressTime is cleared and isPressed stays as it is. A key held through a reset fires
        // Pressed again only if checkPressing is set.
        pressTime = 0f;
    }
}

//키보드와 마우스에 대한 내용을 외부에서 받아가지 못하게 선언
public abstract class NsInputHandler 
{
    /// <summary>
    /// Subclasses fill this in Initialize. Callbacks run each frame in list order.
    /// </summary>
    protected List<NsInputMappingData> _inputMappingList = new List<NsInputMappingData>();
    private float _accumTime;

    public abstract void Initialize(NsExtendInputSetting extendInputSetting = null);

    #region update/Reset
    public virtual void Update()
    {
        // The handler's own clock. Press times are compared against it, and Reset zeroes both.
        _accumTime += Time.deltaTime;
        for (int i = 0; i < _inputMappingList.Count; ++i)
        {
            var data = _inputMappingList[i];

            //Axis 값을 가져온다.
            var axis = Input.GetAxisRaw(data.axisName);
            // Any non-zero raw value counts as pressed, in either direction.
            bool isPressed = !Mathf.Approximately(axis, 0f);

            //눌렀다.
            if (isPressed == true)
            {
                //같은 입력이 와도 핸들러에게 전달 시키고
                //AttackState보 같이 한번 더 눌러주는 행위 같은 부분에 대한 처리를
                //State 에서 override시켜서 처리할 수 있게 만든다.
                //체크를 해서 프레스가 안되서 같은 키가 들어와도 나가게 만든다.
                if (data.isPressed == false || data.checkPressing == true)
                {
                    //같은 입력이 처리 되는 시간이 허용 시간 이상일 경우만 처리
                    if (_accumTime - data.pressTime >= data.repeatKeyDelayTimeLimit)
                    {
                        // pressTime starts at 0, so a press within the delay after start or Reset
                        // has to wait. Example: with delay 0.1 and checkPressing, a held key fires
                        // about every 0.1 seconds, in whole frames.
                        data.pressTime = _accumTime;

                        data.isPressed = true;
                        // Keeps the last pressed value, so Release reports the direction that was
                        // held.
                        data.axisValue = axis;

                        //Pressed가 있는 경우만 보낸다.
                        if(data.isOnlyKeyUp == false)
                        {
                            // Key-up-only bindings still record the press but are only called on
                            // Release.
                            data.excute(KeyState.Pressed, data.keyDefine, data.axisValue);
                        }
                    }
                }
            }
            //눌림을 햇다가 사용자가 키보드에서 손을 때면 isPress가 True상태. 
            //이를 한번 False로 바꾸어 놓을 필요가 있기 때문에 작성
            else if (data.isPressed == true)
            {
                data.isPressed = false;
                // Release is sent once, on the first frame the axis is back at zero, for every
                // binding.
                data.excute(KeyState.Release, data.keyDefine, data.axisValue);
            }
        }
    }
    //핸들어 또한 다시 초기화 하기 위함
    public virtual void Reset()
    {
        _accumTime = 0f;

        //주의 : List value를 직접 변경한다.
        for (int i = 0; i < _inputMappingList.Count; i++)
        {
            _inputMappingList[i].Reset();
        }
    }

    #endregion
}
