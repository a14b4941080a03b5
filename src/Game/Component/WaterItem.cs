/*
 * A water body that items can be placed in. Init takes the water level from the top of the first
 * platform's "Area" collider and starts the drag sound. CanPlaceItem refuses items below the area
 * when scriptParams is "1". AttachItem then puts each successfully attached item into water.
 * Floating types use the item's own waterHeight, and all other types use the surface level.
 */
using Game.Core;
using Game.Main.Model;
using Game.Const;
using Game.Manager;
using UnityEngine;
using Game.XH;

namespace Game.Component
{
    /// <summary>
    /// 水
    /// </summary>
    public class WaterItem : BaseItem
    {
        private float waterLevel;

        public WaterItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            if (platforms != null)
            {
                // bounds.max.y is the world-space top edge of the box, stored as the surface
                // height.
                waterLevel = platforms[0].Find("Area").GetComponent<BoxCollider2D>().bounds.max.y;
            }
            else
            {
                Trace.LogError("水面未配置放置区域" + itemData.id);
            }
            PlayDragSound();
        }

        // 主动放置物品
        // 是否为抽屉，抽屉只能放置抽屉水平线上方
        public override bool CanPlaceItem(BaseItem item)
        {
            if (itemData.scriptParams.Equals("1"))
            {
                // With the area at y 2.0, an item at y 1.5 is refused and one at 2.5 is accepted.
                // Any other scriptParams value accepts every item.
                if (GetCheckPlaceY() > item.transform.position.y)
                {
                    return false;
                }
            }
            return true;
        }

        public float GetCheckPlaceY()
        {
            if (platforms != null && platforms.Count > 0)
            {
                Transform area = platforms[0].Find("Area");
                if (area != null)
                {
                    return area.position.y;
                }
            }
            // Returning float.MinValue when no area exists makes the check in CanPlaceItem pass
            // for every item.
            return float.MinValue;
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            bool result = base.AttachItem(item, depthType, attachType, updatePosition);
            if (result)
            {
                if (item.itemData.floatType == GameConst.FLOAT_IN_WATER)
                {
                    item.InWater(true, item.waterHeight);
                }
                else if (item.itemData.floatType == GameConst.FLOAT_STATIC_IN_WATER)
                {
                    item.InWater(true, item.waterHeight);  // 衣服等物品
                }
                else
                {
                    // Items of any other float type are put in water at the surface level taken in
                    // Init.
                    item.InWater(true, waterLevel);
                }
            }
            return result;
        }
    }
}
