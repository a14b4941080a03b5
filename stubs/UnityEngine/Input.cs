// Stand-in for Unity's UnityEngine.Input (the engine is not here): one touch, set by the host (Host.Touch), also seen as the
// left mouse button; keys pressed by the host (Host.Back) are down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Queue<KeyValuePair<TouchPhase, Vector2>> pending = new Queue<KeyValuePair<TouchPhase, Vector2>>();
        private static List<KeyCode> nextKeys = new List<KeyCode>();
        private static List<KeyCode> keys = new List<KeyCode>();
        private static bool hasTouch;
        private static Touch current;

        public static int touchCount
        {
            // At most one touch exists here, always with fingerId 0; Unity reports every finger on
            // the screen, each with its own id.
            get { return hasTouch ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (!hasTouch || index != 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return current;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can be down, and only in the frame a touch began; Unity reads the
            // mouse itself, and other buttons always give false in this stub.
            return button == 0 && hasTouch && current.phase == TouchPhase.Began;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Mouse0 ? GetMouseButtonDown(0) : keys.Contains(key);
        }

        internal static void QueueTouch(TouchPhase phase, Vector2 worldPos)
        {
            pending.Enqueue(new KeyValuePair<TouchPhase, Vector2>(phase, worldPos));
        }

        internal static void QueueKey(KeyCode key)
        {
            nextKeys.Add(key);
        }

        // Frame start: present the next queued touch, or keep a held one as Stationary, or none after Ended.
        internal static void NextFrame()
        {
            keys = nextKeys;
            nextKeys = new List<KeyCode>();
            if (pending.Count > 0)
            {
                KeyValuePair<TouchPhase, Vector2> t = pending.Dequeue();
                Vector3 s = Camera.WorldToScreen(t.Value);
                Vector2 pos = new Vector2(s.x, s.y);
                bool fresh = !hasTouch || t.Key == TouchPhase.Began;
                current.deltaPosition = fresh ? Vector2.zero : pos - current.position;
                current.position = pos;
                current.phase = t.Key;
                current.fingerId = 0;
                hasTouch = true;
            }
            else if (hasTouch)
            {
                if (current.phase == TouchPhase.Ended || current.phase == TouchPhase.Canceled)
                {
                    hasTouch = false;
                }
                else
                {
                    current.phase = TouchPhase.Stationary;
                    current.deltaPosition = Vector2.zero;
                }
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            nextKeys.Clear();
            keys.Clear();
            hasTouch = false;
            current = new Touch();
        }
    }
}
