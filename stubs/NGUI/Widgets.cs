// Stand-in for NGUI's drawn elements: UIWidget, UILabel, UIBasicSprite, UISprite, UITexture, UIPanel, UIRoot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = new Color(1f, 1f, 1f, 1f);
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }
}

public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] protected float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;

    public int activeHeight
    {
        get
        {
            float sw = Mathf.Max(1, Screen.width), sh = Mathf.Max(1, Screen.height);
            // ConstrainedOnMobiles always acts as Constrained here; NGUI uses Constrained only on
            // mobile platforms and Flexible elsewhere.
            if (scalingStyle == Scaling.Flexible)
                return Mathf.Clamp((int)sh, minimumHeight, maximumHeight);
            float aspect = sw / sh, initial = (float)manualWidth / manualHeight;
            int byWidth = Mathf.RoundToInt(manualWidth / aspect);
            if (fitWidth && fitHeight)
                return initial > aspect ? byWidth : manualHeight;
            if (fitWidth)
                return byWidth;
            if (fitHeight)
                return manualHeight;
            return initial < aspect ? byWidth : manualHeight;
        }
    }
}
