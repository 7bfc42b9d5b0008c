// Stand-in for NGUI's UIScrollView, UIDragScrollView, UIGrid, UICamera (with its MouseOrTouch) and UIEventListener.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount;

    public void ResetPosition()
    {
        dragAmount = Vector2.zero;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow = false;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
                list.Add(t);
        }
        return list;
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0, pos = maxPerLine > 0 ? i % maxPerLine : i;
            int x = arrangement == Arrangement.Horizontal ? pos : line, y = arrangement == Arrangement.Horizontal ? line : pos;
            float z = list[i].localPosition.z;
            list[i].localPosition = new Vector3(cellWidth * x, cellHeight * -y, z);
        }
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow)
            Reposition();
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject pressed;
        public GameObject current;
    }

    public static UICamera current;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static Vector3 lastWorldPosition;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;
    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

    static UICamera()
    {
        EngineHost.Reseted += () =>
        {
            activeTouches.Clear();
            currentTouch = null;
            currentTouchID = -1;
            current = null;
            hoveredObject = selectedObject = null;
            UIButton.current = null;
        };
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
            return;
        lastWorldPosition = go.transform.position;
        hoveredObject = go;
        if (funcName == "OnPress" && obj is bool down)
        {
            activeTouches.RemoveAll(t => t.pressed == go);
            if (down)
            {
                currentTouch = new MouseOrTouch { pressed = go, current = go };
                activeTouches.Add(currentTouch);
                selectedObject = go;
            }
        }
        if (obj == null)
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
            onPress(gameObject, isPressed);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
