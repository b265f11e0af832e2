// Stand-in for UnityEngine.Camera (Unity engine): holds its settings, draws nothing, and does the real projection between world, viewport and screen (perspective or orthographic).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        float? aspectSet;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public RenderTexture targetTexture { get; set; }

        /// <summary>Viewport rectangle, 0..1 of the target.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The rect in pixels of the target (the render texture if set, else the screen).</summary>
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float x0 = Math.Clamp(r.xMin, 0f, 1f), x1 = Math.Clamp(r.xMax, 0f, 1f);
                float y0 = Math.Clamp(r.yMin, 0f, 1f), y1 = Math.Clamp(r.yMax, 0f, 1f);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
        }

        public int pixelWidth => (int)Math.Round(pixelRect.width);

        public int pixelHeight => (int)Math.Round(pixelRect.height);

        /// <summary>Width over height: of the pixel rect unless set.</summary>
        public float aspect
        {
            get
            {
                if (aspectSet.HasValue) return aspectSet.Value;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            // Once set, the value is kept for good: this stub has no ResetAspect, which in Unity
            // brings the aspect back to the pixel rect's ratio.
            set => aspectSet = value;
        }

        /// <summary>Draws nothing in the stand-in.</summary>
        public void Render() { }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                foreach (var c in cameras)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        protected internal override void OnComponentAdded()
        {
            if (!cameras.Contains(this)) cameras.Add(this);
        }

        protected internal override void OnComponentRemoved() => cameras.Remove(this);

        // ---- projection ----
        // Camera space: x right, y up, z forward (distance in front of the camera), no scale.

        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        Vector3 ToWorld(Vector3 cam) => transform.position + transform.rotation * cam;

        float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            float nx, ny;
            if (orthographic)
            {
                nx = c.x / (orthographicSize * aspect);
                ny = c.y / orthographicSize;
            }
            else
            {
                float z = Math.Abs(c.z) < 1e-7f ? (c.z < 0f ? -1e-7f : 1e-7f) : c.z;
                nx = c.x / (z * TanHalfFov * aspect);
                ny = c.y / (z * TanHalfFov);
            }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f,
                               p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        /// <summary>From the near plane through the viewport point, direction normalized.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, n = nearClipPlane;
            if (orthographic)
            {
                Vector3 o = ToWorld(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, n));
                return new Ray(o, transform.rotation * Vector3.forward);
            }
            Vector3 dir = new Vector3(nx * TanHalfFov * aspect, ny * TanHalfFov, 1f);
            return new Ray(ToWorld(dir * n), (transform.rotation * dir).normalized);
        }

        /// <summary>
        /// Unity also maps screen and viewport points back to world points (ScreenToWorldPoint,
        /// ViewportToWorldPoint); this stub does not.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
