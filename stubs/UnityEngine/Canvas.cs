// Stand-in for Unity's UnityEngine.Canvas (the engine is not here): values only; here all UI lives in world space.
// A Canvas's sortingOrder orders the UI under it for touches (higher is in front).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public RenderMode renderMode;

        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }
}
