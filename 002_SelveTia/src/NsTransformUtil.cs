/*
 * Extension methods on Transform that set or add to one axis of the local or world position, or
 * set a uniform scale. Each one reads the Vector3, edits a single axis and writes it back. FindUI
 * only passes its call on to FFNGUIUtil.
 */
using UnityEngine;
using SelveTia;

public static class NsTransformUtil
{
    public static T FindUI<T>(this Transform parent, string targetName)
    {
        return FFNGUIUtil.FindUI<T>(parent, targetName);
    }

    public static void SetLocalPositionX(this Transform tr, float x)
    {
        // Transform positions come back as Vector3 struct copies, so the edited copy must be
        // assigned back or the change is lost.
        Vector3 pos = tr.localPosition;
        pos.x = x;
        tr.localPosition = pos;
    }

    public static void AddLocalPositionX(this Transform tr, float x)
    {
        // Adds to the current value: a local x of 2 with x = 3 becomes 5.
        tr.SetLocalPositionX(tr.localPosition.x + x);
    }

    public static void AddLocalPositionY(this Transform tr, float y)
    {
        Vector3 pos = tr.localPosition;
        pos.y += y;
        tr.localPosition = pos;
    }

    public static void SetPositionX(this Transform tr, float x)
    {
        Vector3 pos = tr.position;
        pos.x = x;
        tr.position = pos;
    }

    public static void SetPositionY(this Transform tr, float y)
    {
        Vector3 pos = tr.position;
        pos.y = y;
        tr.position = pos;
    }

    public static void AddPositionX(this Transform tr, float x)
    {
        tr.SetPositionX(tr.position.x + x);
    }

    public static void AddPositionY(this Transform tr, float y)
    {
        tr.SetPositionY(tr.position.y + y);
    }

    public static void SetLocalScale(this Transform tr, float scale)
    {
        // SetLocalScale(2) gives (2, 2, 2).
        tr.localScale = new Vector3(scale, scale, scale);
    }
}
