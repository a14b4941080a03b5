// Stand-in for Unity's UnityEngine.EventSystems.EventTriggerType (the engine is not here): the kinds of UI events.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        BeginDrag = 13,
        EndDrag = 14
    }
}
