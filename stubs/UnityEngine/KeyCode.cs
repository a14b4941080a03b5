// Stand-in for Unity's UnityEngine.KeyCode (the engine is not here): only the keys the game uses.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Mouse0 = 323
    }
}
