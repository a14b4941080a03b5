// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (the engine is not here): plays the EventSystem for the one
// touch, each frame before Update. The UI target under the touch is the topmost active RectTransform with an enabled
// Graphic (raycastTarget) containing the touch's world point, outside any CanvasGroup with blocksRaycasts false;
// topmost = higher Canvas sortingOrder, then later in the hierarchy. Events bubble up to the first object handling them.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        private static EventSystem instance;

        private PointerEventData press;
        private bool overUI;

        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventSystem();
                }
                return instance;
            }
        }

        // Whether the touch of this frame is over a UI target.
        public bool IsPointerOverGameObject()
        {
            return this.overUI;
        }

        internal static void Reset()
        {
            instance = null;
        }

        // Once a frame, after Input took the host's touch.
        internal void Process()
        {
            this.overUI = false;
            if (Input.touchCount == 0)
            {
                return;
            }
            Touch t = Input.GetTouch(0);
            Vector3 world = Camera.ScreenToWorld(new Vector3(t.position.x, t.position.y, 0f));
            GameObject hit = RaycastUI(world);
            this.overUI = hit != null;
            RaycastResult result = new RaycastResult();
            result.gameObject = hit;

            if (t.phase == TouchPhase.Began || this.press == null)
            {
                if (this.press != null)
                {
                    Release(null, true);
                }
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    return;
                }
                Press(t, result);
                return;
            }
            this.press.position = t.position;
            this.press.delta = t.deltaPosition;
            // A stationary touch does nothing here, while Unity's input module also runs move,
            // hover and drag handling on those frames.
            if (t.phase == TouchPhase.Moved)
            {
                Hover(this.press, hit);
                Move();
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                Release(hit, t.phase == TouchPhase.Canceled);
            }
        }

        private void Press(Touch t, RaycastResult result)
        {
            PointerEventData data = new PointerEventData(this);
            data.position = t.position;
            data.pressPosition = t.position;
            data.eligibleForClick = true;
            this.press = data;
            GameObject hit = result.gameObject;
            Hover(data, hit);
            if (hit == null)
            {
                return;
            }
            data.pointerPress = FindHandler(hit, typeof(IPointerDownHandler), typeof(IPointerClickHandler), typeof(IPointerUpHandler));
            data.pointerDrag = FindHandler(hit, typeof(IBeginDragHandler), typeof(IDragHandler), null);
            Execute<IPointerDownHandler>(data.pointerPress, h => h.OnPointerDown(data));
        }

        // Past the drag threshold: BeginDrag once, then Drag on every move.
        private void Move()
        {
            PointerEventData data = this.press;
            if (data.pointerDrag == null)
            {
                return;
            }
            // Unity starts a drag once the distance reaches the threshold (squared distance >=
            // threshold squared); here it must go beyond it.
            if (!data.dragging && (data.position - data.pressPosition).magnitude > this.pixelDragThreshold)
            {
                data.dragging = true;
                data.eligibleForClick = false;
                Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                if (data.pointerPress != null && data.pointerPress != data.pointerDrag)
                {
                    GameObject pressed = data.pointerPress;
                    data.pointerPress = null;
                    Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                }
            }
            if (data.dragging)
            {
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
        }

        // Up to the pressed object, Click when released over it without a drag, EndDrag, then Exit for all hovered.
        private void Release(GameObject hit, bool canceled)
        {
            PointerEventData data = this.press;
            this.press = null;
            if (data.pointerPress != null)
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                GameObject over = hit != null ? FindHandler(hit, typeof(IPointerDownHandler), typeof(IPointerClickHandler), typeof(IPointerUpHandler)) : null;
                if (!canceled && data.eligibleForClick && over == data.pointerPress)
                {
                    Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
                }
            }
            // No IDropHandler is ever called; Unity sends Drop to the object under the touch
            // before EndDrag when a drag ends.
            if (data.dragging && data.pointerDrag != null)
            {
                Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            }
            Hover(data, null);
        }

        // Exit for the objects no longer under the touch, Enter for the new ones (the hit and its parents).
        private static void Hover(PointerEventData data, GameObject hit)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = hit != null ? hit.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            foreach (GameObject go in data.hovered.ToArray())
            {
                if (!chain.Contains(go))
                {
                    data.hovered.Remove(go);
                    Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                }
            }
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                GameObject go = chain[i];
                if (!data.hovered.Contains(go))
                {
                    data.hovered.Add(go);
                    Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                }
            }
        }

        private static GameObject RaycastUI(Vector3 world)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            foreach (GameObject go in World.ActiveObjects())
            {
                RectTransform rt = go.transform as RectTransform;
                if (rt == null)
                {
                    continue;
                }
                // Any enabled Graphic with raycastTarget is hit-tested here, whereas Unity reports
                // hits only for Graphics under a Canvas that has a GraphicRaycaster.
                Graphic g = go.GetComponent<Graphic>();
                if (g == null || !g.enabled || !g.raycastTarget || !rt.ContainsWorld(world) || Blocked(rt))
                {
                    continue;
                }
                int order = CanvasOrder(rt);
                if (order >= bestOrder)
                {
                    best = go;
                    bestOrder = order;
                }
            }
            return best;
        }

        private static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                // The walk always goes up to the root; in Unity a CanvasGroup with
                // ignoreParentGroups stops the check of the groups above it.
                if (g != null && g.enabled && !g.blocksRaycasts)
                {
                    return true;
                }
            }
            return false;
        }

        private static int CanvasOrder(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    return c.sortingOrder;
                }
            }
            return 0;
        }

        // The first object from go upward with an active component implementing one of the types.
        private static GameObject FindHandler(GameObject go, Type a, Type b, Type c)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Component comp in t.gameObject.GetComponents<Component>())
                {
                    if (Handles(comp) && (a.IsInstanceOfType(comp) || b.IsInstanceOfType(comp) || (c != null && c.IsInstanceOfType(comp))))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static bool Handles(Component comp)
        {
            Behaviour b = comp as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component comp in go.GetComponents<Component>())
            {
                T handler = comp as T;
                if (handler != null && Handles(comp))
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
