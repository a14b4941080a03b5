// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult (the engine is not here): the UI object under the pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
