/*
 * Declares a class holding only an empty public constructor, with no state.
 */
namespace Game.Component.Character
{
    public class HandAnimator
    {
        public HandAnimator()
        {
        }
    }
}
