/*
 * Holds short numeric string keys that serve as field names when items write their data into a
 * JSON object. The STATE and MODEL_X keys, for example, are written by the PackData methods.
 */
using UnityEngine;

namespace Game.Const
{
    /// <summary>
    /// Every value must stay unique. Two constants sharing one string would make writes through
    /// JSONObject's indexer land on the same field, with the later write replacing the earlier one.
    /// </summary>
    public class AttributeName
    {
        public const string INDEX = "0";
        public const string ID = "1";
        public const string X = "2";
        public const string Y = "3";
        public const string LAYER = "4";
        public const string DIR_X = "5";
        public const string CREATE_PARENT_INDEX = "6";
        public const string CREATE_INDEXS = "7";
        public const string FORCE_STAND = "8";
        public const string FRONT_NODES = "9";
        public const string AHEAD_NODES = "10";
        public const string BEHIND_NODES = "11";
        public const string BACK_NODES = "12";
        public const string HEAD_ID = "13";
        public const string HAIR_ID = "14";
        public const string BODY_ID = "15";
        public const string TOPS_ID = "16";
        public const string TOPS_ICON_ID = "17";
        public const string PANTS_ID = "18";
        public const string SHOES_ID = "19";
        public const string BROW_ID = "20";
        public const string EYE_ID = "21";
        public const string NOSE_ID = "22";
        public const string MOUTH_ID = "23";
        /// <summary>
        /// Hair colour is stored as three separate channel fields, with one key each for red, green
        /// and blue. Body colour and the general colour follow the same pattern.
        /// </summary>
        public const string HAIR_COLOR_R = "24";
        public const string HAIR_COLOR_G = "25";
        public const string HAIR_COLOR_B = "26";
        public const string BODY_COLOR_R = "27";
        public const string BODY_COLOR_G = "28";
        public const string BODY_COLOR_B = "29";
        public const string COLOR_R = "30";
        public const string COLOR_G = "31";
        public const string COLOR_B = "32";
        /// <summary>
        /// Holds an item's own state value. The cycling TV writes its sprite index here, and the
        /// pausable TV writes its frame number plus one, or 0 while running.
        /// </summary>
        public const string STATE = "33";
        /// <summary>
        /// MODEL_X and MODEL_Y hold the model's local position as three-decimal strings, as the
        /// water pipe writes them.
        /// </summary>
        public const string MODEL_X = "34";
        public const string MODEL_Y = "39";
        public const string INT_LIST = "48";
        public const string FLOAT_VALUE = "49";
        public const string FLOAT_Y = "50";
        public const string FLOAT_RANGE = "51";
        public const string WATER_HEIGHT = "52";
        public const string IN_WATER = "53";
        public const string MAP_ID = "54";
        public const string FEATURE_ID = "55";
        public const string LOCAL_X = "57";
        public const string LOCAL_Y = "58";
        public const string INT_PARAM_1 = "59";
        public const string INT_PARAM_2 = "60";
        public const string PIXELS = "61";
        public const string FLOAT_PARAM_1 = "62";
        public const string FLOAT_PARAM_2 = "63";
        
        public const string MAP_X = "64";
        public const string MAP_Y = "65";        
        // 基础数据重置（影响放置位置）
        public const string RESET_PLACE = "66";
        // 基础数据放置位置
        public const string PLACE_X = "67";
        /// <summary>
        /// Paired with PLACE_X above as the two coordinates of the base placement position.
        /// </summary>
        public const string PLACE_Y = "68";
        // 放置父物体
        public const string PUT_PARENT_ITEM_INDEX = "69";
        // 放置父物体附着方式
        public const string PUT_PARENT_ITEM_ATTACH_TYPE = "70";
        // 放置父物体排序层次
        public const string PUT_PARENT_ITEM_DEPTH_TYPE = "71";
    }
}
