// Stand-in for NGUI's UIScrollView, UIDragScrollView, UIGrid and UICamera (with its MouseOrTouch).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Does nothing here; NGUI's UIScrollView moves its content back to the start.
    /// </summary>
    public void ResetPosition()
    {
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
        /// <summary>
        /// Only one arrangement; NGUI's UIGrid also has Vertical and CellSnap.
        /// </summary>
        Horizontal,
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
    }

    public static int currentTouchID = -1;
    public static Vector3 lastWorldPosition;
    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

    static UICamera()
    {
        EngineHost.Reseted += () =>
        {
            activeTouches.Clear();
            currentTouchID = -1;
            UIButton.current = null;
        };
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
            return;
        lastWorldPosition = go.transform.position;
        // NGUI's Notify does not track presses or set lastWorldPosition; that bookkeeping exists
        // only here.
        if (funcName == "OnPress" && obj is bool down)
        {
            activeTouches.RemoveAll(t => t.pressed == go);
            if (down)
                activeTouches.Add(new MouseOrTouch { pressed = go });
        }
        if (obj == null)
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
