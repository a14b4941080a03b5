// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (the engine is not here): one press of the touch;
// positions and delta in screen pixels.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public bool eligibleForClick;
        public bool dragging;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
