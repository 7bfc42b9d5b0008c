// Stand-in for Unity's uGUI pieces the debug billboards use (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): RectTransform anchors, Text, CanvasRenderer colours; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor { UpperCenter = 1, MiddleLeft = 3 }

    // Kept as a component beside the object's Transform: anchors and anchored position, the hierarchy and scale are the Transform's.
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector3 localScale { set { transform.localScale = value; } }

        public void SetParent(RectTransform parent, bool worldPositionStays)
        {
            transform.SetParent(parent != null ? parent.transform : null, worldPositionStays);
        }
    }

    public class CanvasRenderer : Component
    {
        Color _color = Color.white;
        public Color GetColor() { return _color; }
        public void SetColor(Color color) { _color = color; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public TextAnchor alignment;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

        // No uGUI raycaster runs here, so the pointer is never over a uGUI object.
        public bool IsPointerOverGameObject() { return false; }
    }
}
