// Stand-in for Unity's Camera (UnityEngine): Camera.main and a real perspective/orthographic projection onto the screen; renders nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
    [Flags] public enum DepthTextureMode { Depth = 1 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Always sized from Screen. Unity sizes a camera's pixel rectangle from its target texture
        /// when one is set, and this stub has none.
        /// </summary>
        Rect Pixels { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        // Half the view's height and width at distance z in front of the camera.
        Vector2 HalfSize(float z)
        {
            Rect px = Pixels;
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * px.width / Mathf.Max(px.height, 1f), h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(l.z);
            return new Vector3(0.5f + 0.5f * l.x / half.x, 0.5f + 0.5f * l.y / half.y, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 l = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect px = Pixels;
            return ViewportToWorldPoint(new Vector3((position.x - px.x) / px.width, (position.y - px.y) / px.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir);
        }
    }
}
