/*
 * Names the numeric layer indices for the ground, items, platforms, check areas, the storage box
 * and UI.
 */
using UnityEngine;

namespace Game.Const
{
    public class LayerConst
    {
        public const int DEFAULT = 0;
        /// <summary>
        /// Index 5 matches Unity's built-in UI layer; every value must stay within Unity's 0 to 31
        /// layer range.
        /// </summary>
        public const int UI = 5;
        public const int GROUND = 8;
        public const int ITEM = 9;
        public const int PLATFORM = 10;
        public const int PLATFORM_CHECK_AREA = 11;
        public const int ITEM_COMPONENT = 12;
        public const int STORAGE_BOX = 13;
        public const int STORAGE_BOX_BTN = 14;
        public const int ITEM_CHECK_AREA = 15;
    }
}
