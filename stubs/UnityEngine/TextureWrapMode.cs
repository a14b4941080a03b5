// Stand-in for Unity's UnityEngine.TextureWrapMode (the engine is not here): only the values the game uses.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }
}
