// Stand-in for Unity's UnityEngine.Canvas (the engine is not here): values only; here all UI lives in world space.
// A Canvas's sortingOrder orders the UI under it for touches (higher is in front).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
        public float planeDistance = 100f;

        internal override bool WantsRectTransform
        {
            get { return true; }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }
}
