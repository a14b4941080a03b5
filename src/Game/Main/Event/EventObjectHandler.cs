using Game.Core;

namespace Game.Main.Event
{
    /// <summary>
    /// 事件的处理方法
    /// The handler of an event
    /// </summary>
    public delegate void EventObjectHandler(BaseEvent evt);
}
