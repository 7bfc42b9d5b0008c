// Stand-in for NGUI's interaction parts: UIWidgetContainer, UIButtonColor, UIButton, UIButtonScale, UIToggle, UIInput, UIProgressBar.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
    static UIWidgetContainer()
    {
        EventDelegate.Register();
    }
}

public class UIButtonColor : UIWidgetContainer
{
    /// <summary>
    /// Only two states here; NGUI's UIButtonColor also has Hover and Pressed states.
    /// </summary>
    public enum State
    {
        Normal,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    protected Color mDefaultColor;
    protected Color mStartingColor;
    protected State mState = State.Normal;
    protected UIWidget mWidget;
    bool mInitDone;

    public Color defaultColor
    {
        get
        {
            CacheDefaultColor();
            return mDefaultColor;
        }
        set
        {
            CacheDefaultColor();
            mDefaultColor = value;
            if (mState == State.Normal)
                ApplyColor();
        }
    }

    public void CacheDefaultColor()
    {
        if (mInitDone)
            return;
        mInitDone = true;
        if (tweenTarget == null)
            tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = mWidget != null ? mWidget.color : new Color(1f, 1f, 1f, 1f);
        mStartingColor = mDefaultColor;
    }

    public void ResetDefaultColor()
    {
        defaultColor = mStartingColor;
    }

    public virtual void SetState(State state)
    {
        CacheDefaultColor();
        mState = state;
        ApplyColor();
    }

    /// <summary>
    /// The color is set at once; NGUI tweens the widget toward it over the button's duration.
    /// </summary>
    void ApplyColor()
    {
        if (mWidget != null)
            mWidget.color = mState == State.Disabled ? disabledColor : mDefaultColor;
    }

    protected virtual void Start()
    {
        CacheDefaultColor();
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;

    public bool isEnabled
    {
        get
        {
            if (!enabled)
                return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value)
                return;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
                SetState(value ? State.Normal : State.Disabled);
            }
            else
            {
                enabled = value;
            }
        }
    }

    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sp = SpriteTarget();
                mNormalSprite = sp != null ? sp.spriteName : null;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sp = SpriteTarget();
            if (sp != null && mState == State.Normal)
                sp.spriteName = value;
        }
    }

    UISprite SpriteTarget()
    {
        return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }
}

/// <summary>
/// Empty here; NGUI's UIButtonScale scales its tween target when the button is hovered or pressed.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
}

public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
                return;
            mIsActive = value;
            if (value && group != 0)
            {
                foreach (UIToggle t in FindObjectsOfType<UIToggle>())
                {
                    if (t != this && t.group == group)
                        t.value = false;
                }
            }
            UIToggle prev = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = prev;
            }
        }
    }

    void OnClick()
    {
        if (enabled && (group == 0 || !mIsActive))
            value = !mIsActive;
    }
}

/// <summary>
/// Holds and reports a value only; NGUI's UIInput also takes typed text and raises onSubmit.
/// </summary>
public class UIInput : UIWidgetContainer
{
    public static UIInput current;
    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value)
                return;
            mValue = value;
            if (label != null)
                label.text = value;
            Run(onChange);
        }
    }

    void Run(List<EventDelegate> list)
    {
        UIInput prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = prev;
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mValue == value)
                return;
            mValue = value;
            if (foregroundWidget is UIBasicSprite sp)
                sp.fillAmount = value;
            UIProgressBar prev = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = prev;
            }
        }
    }
}
