// Stand-in for Unity's UnityEngine.WaitForEndOfFrame (the engine is not here): a coroutine resumes after LateUpdate of this frame (or the next one when yielded later than that).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
