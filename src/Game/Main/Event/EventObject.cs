/*
 * Keeps a list of handlers for each event name and, when a BaseEvent with that name is fired,
 * calls them in the order they were bound. Bind creates the list on first use and allows
 * duplicates, UnBind removes one occurrence, and Destroy drops all bindings.
 */
using System.Collections.Generic;
using Game.Core;

namespace Game.Main.Event
{
    /// <summary>
    /// 可以绑定和派发事件的对象
    /// An object that handlers can be bound to and that fires events to them
    /// </summary>
    public class EventObject
    {
        private Dictionary<string, List<EventObjectHandler>> handlers = new Dictionary<string, List<EventObjectHandler>>();

        public virtual void Init()
        {
        }

        public void Bind(string eventName, EventObjectHandler handler)
        {
            List<EventObjectHandler> list;
            if (!handlers.TryGetValue(eventName, out list))
            {
                list = new List<EventObjectHandler>();
                handlers.Add(eventName, list);
            }
            list.Add(handler);
        }

        public void UnBind(string eventName, EventObjectHandler handler)
        {
            List<EventObjectHandler> list;
            if (handlers.TryGetValue(eventName, out list))
            {
                list.Remove(handler);
            }
        }

        //派发事件，发送者为空时是自己/Fires the event; the sender is this object unless it is set
        public void Fire(BaseEvent evt)
        {
            List<EventObjectHandler> list;
            if (!handlers.TryGetValue(evt.EventName, out list))
            {
                return;
            }
            if (evt.sender == null)
            {
                evt.sender = this;
            }
            // Handlers run from a copy, so one that binds or unbinds during the call does not
            // break this loop; such changes count from the next Fire.
            EventObjectHandler[] copy = list.ToArray();
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i](evt);
            }
        }

        public virtual void Destroy()
        {
            handlers.Clear();
        }
    }
}
