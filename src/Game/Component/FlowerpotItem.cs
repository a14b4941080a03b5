/*
 * Runs a flowerpot that holds at most one child item and remembers it when it is a grow plant.
 * CanGrowUp and GrowUp pass through to that plant, and the reference is cleared when the plant is
 * released.
 */
using UnityEngine;
using Game.Const;

namespace Game.Component
{
    public class FlowerpotItem : BaseItem
    {
        private GrowPlantItem plant;

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public bool CanGrowUp()
        {
            // Returns false when no plant is held or when the plant itself refuses to grow.
            if (plant == null || !plant.CanGrowUp())
                return false;
            return true;
        }

        public void GrowUp()
        {
            if(plant != null)
            {
                plant.GrowUp();
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            bool res = base.AttachItem(item, depthType, attachType, updatePosition);
            if (res && item.itemData.scriptType == ItemScriptTypeConst.GROW_PLANT)
            {
                // Cached only when the attach succeeded. The cast assumes that the grow-plant
                // script type means a GrowPlantItem.
                plant = (GrowPlantItem)item;
            }
            return res;
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            if (plant == item)
            {
                plant = null;
            }
        }

        public override bool CanAttatchItem()
        {
            // A pot that already holds anything, plant or not, accepts nothing more.
            if (childItems.Count > 0)
            {
                return false;
            }
            return base.CanAttatchItem();
        }
    }
}
