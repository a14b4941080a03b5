// Stand-in for Unity's UnityEngine.Rendering.SortingGroup (the engine is not here): values only.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
