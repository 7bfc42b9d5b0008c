/*
 * Keeps a UI element over a weakly referenced world object. Each LateUpdate it takes the object's
 * position, raised by a fixed height, converts it to viewport coordinates with the current camera
 * and writes that point to both anchors. SetAlpha overwrites the alpha of every CanvasRenderer in
 * the element's hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class NsBaseInfoBillboardUI : MonoBehaviour
{
    protected System.WeakReference _target;
    /// <summary>
    /// Yields null when no reference is set or when the referenced object has been collected, so
    /// callers must check before using it.
    /// </summary>
    public NsBaseObject target { get { return null == _target ? null : (_target.Target as NsBaseObject); } }
    
    private RectTransform _myTransform;
    /// <summary>
    /// World-space height added along Vector3.up to the target's position, so the anchor sits above
    /// the object rather than at its pivot.
    /// </summary>
    private float height = 3.5f;

    #region MonoBehaviour Callbacks
    protected virtual void Awake()
    {
        _myTransform = GetComponent<RectTransform>();
        _myTransform.anchoredPosition.Set(0f, 0f);
    }

    void LateUpdate()
    {
        if (null != target)
        {
            NsCamera cameraObject = NsSingletonBehaviour<NsCameraManager>.instance.currCamera;

            if (null != cameraObject)
            {
                // Viewport coordinates run from 0 to 1 across the screen, so giving anchorMin and
                // anchorMax the same point pins the rect there; the cast drops the depth value.
                var fPosition = (Vector2)cameraObject.unityCamera.WorldToViewportPoint(target.position + Vector3.up * height);
                _myTransform.anchorMin = fPosition;
                _myTransform.anchorMax = fPosition;
            }
        }
    }
    #endregion MonoBehaviour Callbacks

    /// <summary>
    /// 빌보트 알파값 설정
    /// </summary>
    public void SetAlpha(float alpha)
    {
        var graphics = GetComponentsInChildren<CanvasRenderer>();

        for (int i = 0; i < graphics.Length; ++i)
        {
            // CanvasRenderer colors are read and written whole, so only the alpha is replaced and
            // the RGB stays as it was.
            Color color = graphics[i].GetColor();
            color.a = alpha;
            graphics[i].SetColor(color);
        }
    }
}
