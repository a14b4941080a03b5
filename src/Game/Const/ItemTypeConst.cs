/*
 * Lists integer type codes for kinds of items, giving each kind one named number.
 */
namespace Game.Const
{
    public class ItemTypeConst
    {
        public const int DEFAULT = 0;
        public const int CHARACTER = 1;
        public const int TRASH_CAN = 2;
        public const int HANGER = 3;
        public const int TOPS = 4;
        public const int PANTS = 5;
        public const int ICE_CREAM_MACHINE = 6;
        /// <summary>
        /// The codes are not contiguous: 7 is skipped and the values jump from 12 to 109, so a new
        /// type has to be checked against every existing value to stay unique.
        /// </summary>
        public const int STACK_FOOD = 8;
        public const int ISLAND_PLATFORM = 9;
        public const int TOWEL_BOX = 10;
        public const int CHOCOLATE_FOOD_MAKER = 11;
        public const int WASH_FACE_GROUP = 12;
        public const int POPCORN = 109;
        public const int PILL = 110;
        public const int TOOTH_TOOL_1 = 112;
        public const int TOOTH_TOOL_2 = 113;
        public const int TOOTH_TOOL_3 = 114;
    }
}
