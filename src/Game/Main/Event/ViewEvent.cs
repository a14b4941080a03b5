/*
 * Holds the event name string used when a view opens.
 */
namespace Game.Main.Event
{
    public static class ViewEvent
    {
        public const string VIEW_OPEN = "view.open";
    }
}
