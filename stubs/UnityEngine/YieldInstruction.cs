// Stand-in for Unity's UnityEngine.YieldInstruction (the engine is not here): the base of what a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
