using Game.Core;
using Game.Main.Event;

namespace Game.Component
{
    /// <summary>
    /// 全局事件，物件和场景之间通讯
    /// The global events, by which items talk to the scene
    /// </summary>
    public static class GlobalEventSystem
    {
        private static EventObject dispatcher = new EventObject();

        public static void Bind(string eventName, EventObjectHandler handler)
        {
            dispatcher.Bind(eventName, handler);
        }

        public static void UnBind(string eventName, EventObjectHandler handler)
        {
            dispatcher.UnBind(eventName, handler);
        }

        public static void Fire(BaseEvent evt)
        {
            dispatcher.Fire(evt);
        }
    }
}
