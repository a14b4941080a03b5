/*
 * Defines integer codes for place kinds, from NULL at zero to CHARACTER at 1024.
 */
namespace Game.Const
{
    public class PlaceTypeConst
    {
        public const int NULL = 0;
        public const int NORMAL = 1;
        public const int TOPS = 3;
        public const int PANTS = 5;
        public const int ELEMENT = 9;
        public const int CHARACTER = 1024;
    }
}
