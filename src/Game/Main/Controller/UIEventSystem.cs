/*
 * Gives a UI object one component that receives Unity's pointer and drag callbacks and passes each
 * to the handlers registered for its EventTriggerType. Get finds or adds the component, so
 * repeated calls on one object share one handler table. AddEventListener chains handlers into one
 * multicast delegate per type, and each interface method calls Dispatch with its own type.
 * Handlers can only be added, and a type with no handlers is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Main.Controller
{
    /// <summary>
    /// 界面控件的触摸事件，按事件类型添加监听
    /// The pointer events of a UI object, listened to by event type
    /// </summary>
    public class UIEventSystem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void UIEventHandler(BaseEventData evt);

        private Dictionary<EventTriggerType, UIEventHandler> handlers = new Dictionary<EventTriggerType, UIEventHandler>();

        /// <summary>
        /// Returns the existing component or adds one, so ValidationView.AddButton can call this
        /// twice per button and both listeners land on the same table.
        /// </summary>
        public static UIEventSystem Get(GameObject go)
        {
            UIEventSystem eventSystem = go.GetComponent<UIEventSystem>();
            if (eventSystem == null)
            {
                eventSystem = go.AddComponent<UIEventSystem>();
            }
            return eventSystem;
        }

        public void AddEventListener(EventTriggerType type, UIEventHandler handler)
        {
            UIEventHandler current;
            // When the type has no entry, TryGetValue leaves current null and null + handler is
            // just handler, so the first listener needs no special case; adding one handler twice
            // makes it run twice.
            this.handlers.TryGetValue(type, out current);
            this.handlers[type] = current + handler;
        }

        private void Dispatch(EventTriggerType type, BaseEventData evt)
        {
            UIEventHandler handler;
            if (this.handlers.TryGetValue(type, out handler))
            {
                handler(evt);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.PointerDown, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.PointerUp, eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.PointerClick, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.PointerExit, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.BeginDrag, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.Drag, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Dispatch(EventTriggerType.EndDrag, eventData);
        }
    }
}
