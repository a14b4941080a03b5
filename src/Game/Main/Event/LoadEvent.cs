/*
 * Holds the event name string used when a load completes.
 */
namespace Game.Main.Event
{
    public static class LoadEvent
    {
        public const string LOAD_COMPLETE = "load.complete";
    }
}
