// Stand-in for Unity's UnityEngine.RenderMode (the engine is not here): how a Canvas is drawn; only the default and the value the game sets.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        WorldSpace = 2
    }
}
