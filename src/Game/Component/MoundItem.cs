/*
 * Accepts at most one attached item and remembers it as plant when its script type is GROW_PLANT;
 * CanGrowUp and GrowUp pass through to that plant.
 */
using Game.Const;

namespace Game.Component
{
    /// <summary>
    /// 土堆：种在上面的植物浇水（洒水器、浇花壶）后长大
    /// A mound: the plant put in it grows when watered (by the sprinkler or the watering pot)
    /// </summary>
    public class MoundItem : BaseItem
    {
        private GrowPlantItem plant;

        public bool CanGrowUp()
        {
            // False when there is no plant or the plant itself can't grow.
            return this.plant != null && this.plant.CanGrowUp();
        }

        //长大了返回true
        public bool GrowUp()
        {
            if (!this.CanGrowUp())
            {
                return false;
            }
            this.plant.GrowUp();
            return true;
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            bool res = base.AttachItem(item, depthType, attachType, updatePosition);
            // plant is set only when the base attach succeeded; the cast expects GROW_PLANT items
            // to be GrowPlantItem.
            if (res && item.itemData.scriptType == ItemScriptTypeConst.GROW_PLANT)
            {
                this.plant = (GrowPlantItem)item;
            }
            return res;
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            // Cleared only when the released item is the remembered plant.
            if (this.plant == item)
            {
                this.plant = null;
            }
        }

        public override bool CanAttatchItem()
        {
            // Any attached child blocks another, so the mound holds a single item.
            if (this.childItems.Count > 0)
            {
                return false;
            }
            return base.CanAttatchItem();
        }
    }
}
