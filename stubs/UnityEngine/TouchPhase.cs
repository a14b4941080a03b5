// Stand-in for Unity's UnityEngine.TouchPhase (the engine is not here): the phases of a touch.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
