// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (the engine is not here): the base of event data.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
