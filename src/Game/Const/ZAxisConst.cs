/*
 * Sets z offsets that order items, effects, dragged items, scene layers and the storage box in
 * depth.
 */
namespace Game.Const
{
    public class ZAxisConst
    {
        /// <summary>
        /// The gaps are fractions of a unit, while the layer positions range from -5 to 6, so the
        /// stacking offsets stay small compared with the spacing between layers.
        /// </summary>
        public const float ITEM_GAP = 0.001f;
        public const float ITEM_INSIDE_GAP = 0.00001f;
        public const float ITEM_INSIDE_EFC = 0.0004f;
        public const float ITEM_FRONT_GAP = 0.0005f;
        public const float ITEM_BACK_GAP = 0.0005f;
        public const float ITEM_WATER_GAP = 0.0007f;
        public const float DRAG_ITEM = -5f;
        public const float DRAG_ITEM_GAP = 0.001f;
        public const float SCENE_LAYER_Z = 0f;
        public const float SCENE_LAYER_TEXTURE_Z = 5f;
        public const float DIST_LAYER_Z = 6f;
        public const float STORAGE_BOX_Z = -1f;
    }
}
