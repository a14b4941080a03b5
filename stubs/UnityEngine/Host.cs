// Not a Unity type: the calls of the host (the example program, the tests) that play the device and Unity's player loop.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        // One frame: time +1/30 s; the next touch and keys into Input; UI pointer events; Start for new behaviours;
        // Update; coroutines; LateUpdate; WaitForEndOfFrame coroutines; trigger enter/exit; then what Destroy asked for.
        public static void Frame()
        {
            Time.Advance();
            World.pastLateUpdate = false;
            Input.NextFrame();
            EventSystem.current.Process();
            World.RunStarts();
            World.RunUpdates("Update");
            Coroutines.RunNormal();
            World.RunUpdates("LateUpdate");
            World.pastLateUpdate = true;
            Coroutines.RunEndOfFrame();
            // Trigger enter and exit messages come here, after LateUpdate and the end-of-frame
            // coroutines. In Unity they come from the physics step, before Update.
            Physics2D.CheckTriggers();
            World.RunDestroys();
        }

        // A touch at a world point, presented by the next Frame (touches queue up: one per frame). Began and Moved stay
        // held (Stationary) in later frames; after the frame of Ended or Canceled there is no touch.
        public static void Touch(TouchPhase phase, Vector2 worldPos)
        {
            Input.QueueTouch(phase, worldPos);
        }

        // The device's back key: Input.GetKeyDown(KeyCode.Escape) during the next frame.
        public static void Back()
        {
            Input.QueueKey(KeyCode.Escape);
        }

        // OnApplicationQuit on every live MonoBehaviour.
        public static void Quit()
        {
            foreach (MonoBehaviour b in World.behaviours.ToArray())
            {
                if (!b.destroyed)
                {
                    Messages.Send(b, "OnApplicationQuit");
                }
            }
        }

        // Between tests: every live object goes at once (no messages); time, input, triggers, the UI pointer, the
        // resource cache, the PlayerPrefs cache and Random (seed 0) start again. Screen and Application stay as set.
        public static void Reset()
        {
            World.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            EventSystem.Reset();
            Camera.Forget();
            Resources.Forget();
            PlayerPrefs.Forget();
            Random.InitState(0);
            RenderTexture.active = null;
        }

        // The first active object with this name, or whose path ends with "A/B".
        public static GameObject Find(string nameOrPath)
        {
            return World.Find(nameOrPath);
        }

        // The screen as text: one line per active object that shows something (an enabled SpriteRenderer with a sprite,
        // an enabled Image, or a Text), in hierarchy order:
        //   path  (x, y)  sprite=name  color=r,g,b,a (when not white)  alpha=a (CanvasGroups above, when < 1)  "text"
        public static string Describe()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in World.ActiveObjects())
            {
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                Image img = go.GetComponent<Image>();
                Text txt = go.GetComponent<Text>();
                bool showSprite = sr != null && sr.enabled && sr.sprite != null;
                bool showImage = img != null && img.enabled;
                bool showText = txt != null && txt.enabled;
                if (!showSprite && !showImage && !showText)
                {
                    continue;
                }
                Vector3 p = go.transform.position;
                sb.Append(PathOf(go.transform)).Append("  (").Append(Format(p.x)).Append(", ").Append(Format(p.y)).Append(')');
                Sprite sprite = showSprite ? sr.sprite : showImage ? img.sprite : null;
                if (sprite != null && !string.IsNullOrEmpty(sprite.name))
                {
                    sb.Append("  sprite=").Append(sprite.name);
                }
                Color c = showSprite ? sr.color : showImage ? img.color : txt.color;
                if (c != Color.white)
                {
                    sb.Append("  color=").Append(Format(c.r)).Append(',').Append(Format(c.g)).Append(',').Append(Format(c.b)).Append(',').Append(Format(c.a));
                }
                float alpha = GroupAlpha(go.transform);
                if (alpha < 1f)
                {
                    sb.Append("  alpha=").Append(Format(alpha));
                }
                if (showText)
                {
                    sb.Append("  \"").Append(txt.text).Append('"');
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        private static string PathOf(Transform t)
        {
            List<string> names = new List<string>();
            for (; t != null; t = t.parent)
            {
                names.Insert(0, t.gameObject.name);
            }
            return string.Join("/", names);
        }

        private static float GroupAlpha(Transform t)
        {
            float a = 1f;
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    a *= g.alpha;
                }
            }
            return a;
        }

        private static string Format(float v)
        {
            string s = v.ToString("0.00", CultureInfo.InvariantCulture);
            return s == "-0.00" ? "0.00" : s;
        }
    }
}
