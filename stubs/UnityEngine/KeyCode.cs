// Stand-in for Unity's UnityEngine.KeyCode (the engine is not here): only the keys the game uses.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }
}
