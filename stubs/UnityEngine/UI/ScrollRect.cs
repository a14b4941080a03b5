// Stand-in for Unity's UnityEngine.UI.ScrollRect (the engine is not here): drags move content inside the viewport (its own
// RectTransform unless set). horizontalNormalizedPosition 0..1 is content x 0..-(content width - viewport width);
// verticalNormalizedPosition 1..0 is content y 0..(content height - viewport height). onValueChanged is called in
// LateUpdate when the content moved, as Unity does.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        private bool seen;
        private Vector2 lastPosition;

        internal override bool WantsRectTransform
        {
            get { return true; }
        }

        private RectTransform View
        {
            get { return this.viewport != null ? this.viewport : (RectTransform)this.transform; }
        }

        private Vector2 Range
        {
            get
            {
                if (this.content == null)
                {
                    return Vector2.zero;
                }
                Vector2 view = this.View.sizeDelta;
                return new Vector2(System.Math.Max(0f, this.content.sizeDelta.x - view.x), System.Math.Max(0f, this.content.sizeDelta.y - view.y));
            }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float range = this.Range.x;
                return this.content == null || range <= 0f ? 0f : -this.content.anchoredPosition.x / range;
            }
            set
            {
                if (this.content != null)
                {
                    Vector2 p = this.content.anchoredPosition;
                    this.content.anchoredPosition = new Vector2(-value * this.Range.x, p.y);
                }
            }
        }

        /// <summary>
        /// There is no setter here, unlike Unity's ScrollRect, where setting
        /// verticalNormalizedPosition moves the content.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get
            {
                float range = this.Range.y;
                return this.content == null || range <= 0f ? 0f : 1f - this.content.anchoredPosition.y / range;
            }
        }

        /// <summary>
        /// This is read-only in this stub, while Unity's normalizedPosition can also be set.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(this.horizontalNormalizedPosition, this.verticalNormalizedPosition); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        // The pixel delta turned into the content parent's units, clamped to the scroll range.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (this.content == null || !IsActive())
            {
                return;
            }
            Transform parent = this.content.parent;
            Vector3 scale = parent != null ? parent.lossyScale : Vector3.one;
            float unit = Camera.UnitsPerPixel();
            Vector2 move = new Vector2(scale.x != 0f ? eventData.delta.x * unit / scale.x : 0f, scale.y != 0f ? eventData.delta.y * unit / scale.y : 0f);
            Vector2 p = this.content.anchoredPosition;
            Vector2 range = this.Range;
            // The position never goes past the range here, whereas Unity's default Elastic
            // movement type lets a drag overshoot and then springs back.
            if (this.horizontal)
            {
                p.x = Mathf.Clamp(p.x + move.x, -range.x, 0f);
            }
            if (this.vertical)
            {
                p.y = Mathf.Clamp(p.y + move.y, 0f, range.y);
            }
            this.content.anchoredPosition = p;
        }

        /// <summary>
        /// This does nothing here, so the content stops when the drag ends, whereas Unity's
        /// ScrollRect keeps it moving by inertia by default.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        private void LateUpdate()
        {
            if (this.content == null)
            {
                return;
            }
            Vector2 p = this.content.anchoredPosition;
            if (this.seen && p != this.lastPosition)
            {
                this.lastPosition = p;
                this.onValueChanged.Invoke(this.normalizedPosition);
                p = this.content.anchoredPosition;
            }
            this.seen = true;
            this.lastPosition = p;
        }

        internal override void AfterClone()
        {
            this.onValueChanged = new ScrollRectEvent();
            this.seen = false;
        }
    }
}
