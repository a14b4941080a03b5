/*
 * Groups integer and byte codes for click and drag events, layers, attach types, float modes, lie
 * positions and map kinds, so callers compare against named values.
 */
namespace Game.Const
{
    public class GameConst
    {
        public const int CLICK_EVT_CHANGE = 1;
        public const int CLICK_EVT_CHANGE_OTHER = 2;
        public const int CLICK_EVT_CREATE = 3;
        public const int CLICK_EVT_SHAKE = 4;
        /// <summary>
        /// DRAG_EVT_ANIM shares the value 1 with CLICK_EVT_CHANGE, so click codes and drag codes
        /// form separate sets and must not be compared with each other.
        /// </summary>
        public const int DRAG_EVT_ANIM = 1;
        /// <summary>
        /// These LAYER_ values are separate from the numbers in LayerConst; for example,
        /// LAYER_STORAGE_BOX is 9 here while LayerConst.STORAGE_BOX is 13.
        /// </summary>
        public const int LAYER_SCENE = 0;
        public const int LAYER_DIST = 1;
        public const int LAYER_STORAGE_BOX = 9;
        public const int LAYER_ESTATE_CAR = 10;
        public const int LAYER_CABLE_CAR = 11;
        public const int ATTACH_TYPE_NORMAL = 0;
        public const int ATTACH_TYPE_POINT = 1;
        public const int FLOAT_IN_WATER = 0;
        public const int FLOAT_UNDER_WATER = 1;
        public const int FLOAT_STATIC_IN_WATER = 2;
        /// <summary>
        /// The LIE_ and MAP_ groups are bytes, so any value added to them must stay between 0 and
        /// 255.
        /// </summary>
        public const byte LIE_LEFT = 1;
        public const byte LIE_RIGHT = 2;
        public const byte LIE_CENTER = 3;
        public const byte LIE_LEFT_PLACE = 4;
        public const byte MAP_ELEVATOR = 101;
        public const byte MAP_ESTATE_CAR = 102;
        public const byte MAP_CABLE_CAR = 103;
    }
}
