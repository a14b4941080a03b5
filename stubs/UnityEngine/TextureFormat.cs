// Stand-in for Unity's UnityEngine.TextureFormat (the engine is not here): only the values the game uses.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32,
        RGB24,
        RGBA32
    }
}
