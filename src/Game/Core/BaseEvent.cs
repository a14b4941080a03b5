/*
 * Carries an event's name and an optional parameter object, plus a public sender field that
 * callers can set, as one message object.
 */
using UnityEngine;

namespace Game.Core
{
    public class BaseEvent
    {
        public object sender;
        protected string eventName;
        protected object parameters;

        /// <summary>
        /// This constructor passes null as the parameters, so Parameters returns null for events
        /// created with only a name.
        /// </summary>
        public BaseEvent(string eventName) : this(eventName, null)
        {
        }

        public BaseEvent(string eventName, object parameters)
        {
            this.eventName = eventName;
            this.parameters = parameters;
        }

        public string EventName
        {
            get { return eventName; }
        }

        public object Parameters
        {
            get { return parameters; }
        }
    }
}
