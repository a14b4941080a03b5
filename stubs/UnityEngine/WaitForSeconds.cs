// Stand-in for Unity's UnityEngine.WaitForSeconds (the engine is not here): a coroutine waits until Time.time has moved on by this much (at least one frame).
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
