// Stand-in for Unity's UnityEngine.Camera (the engine is not here): an orthographic camera that converts between screen
// pixels (origin bottom-left) and world, from its position and orthographicSize; z is the distance along the view.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static List<Camera> all = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public Camera()
        {
            all.Add(this);
        }

        internal override void AfterClone()
        {
            all.Add(this);
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The enabled live camera named "Main Camera" (or tagged MainCamera), else the first enabled one drawing to the screen.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                Camera first = null;
                foreach (Camera c in all)
                {
                    if (!c.go.live || !c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.go.name == "Main Camera" || c.go.tag == "MainCamera")
                    {
                        return c;
                    }
                    if (first == null && c.targetTexture == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ScreenToWorld(p, this.transform.position, this.orthographicSize);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return WorldToScreen(p, this.transform.position, this.orthographicSize);
        }

        internal static Vector3 ScreenToWorld(Vector3 p, Vector3 cam, float size)
        {
            float unit = 2f * size / Screen.height;
            return new Vector3(cam.x + (p.x - Screen.width / 2f) * unit, cam.y + (p.y - Screen.height / 2f) * unit, cam.z + p.z);
        }

        internal static Vector3 WorldToScreen(Vector3 p, Vector3 cam, float size)
        {
            float unit = 2f * size / Screen.height;
            return new Vector3((p.x - cam.x) / unit + Screen.width / 2f, (p.y - cam.y) / unit + Screen.height / 2f, p.z - cam.z);
        }

        // With Camera.main, or a default camera at the origin (size 5) when there is none.
        internal static Vector3 WorldToScreen(Vector3 p)
        {
            Camera c = main;
            return c != null ? c.WorldToScreenPoint(p) : WorldToScreen(p, Vector3.zero, 5f);
        }

        internal static Vector3 ScreenToWorld(Vector3 p)
        {
            Camera c = main;
            return c != null ? c.ScreenToWorldPoint(p) : ScreenToWorld(p, Vector3.zero, 5f);
        }

        // World units per screen pixel.
        internal static float UnitsPerPixel()
        {
            Camera c = main;
            return 2f * (c != null ? c.orthographicSize : 5f) / Screen.height;
        }

        internal static void Forget()
        {
            all.Clear();
        }
    }
}
