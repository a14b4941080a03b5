/*
 * Shows the dispenser's "Water" child whenever at least one target item is registered. Init
 * registers the "WaterOutlet" child as a WaterOutlet trigger owned by this item and tints the
 * water with itemData.bodyColor. AddTargetItem and RemoveTargetItem maintain a list without
 * duplicates, and each call refreshes the water's visibility.
 */
using System.Collections.Generic;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 饮水机
    /// </summary>
    public class WaterDispenserItem : BaseItem
    {
        protected Transform waterOutlet;
        protected Transform water;
        protected SpriteRenderer waterSprite;
        /// <summary>
        /// Each item appears at most once, so the count equals the number of distinct registered
        /// items.
        /// </summary>
        private List<BaseItem> targetItems = new List<BaseItem>();

        public WaterDispenserItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            waterOutlet = model.Find("WaterOutlet");
            InitComponentTrigger(waterOutlet.gameObject, ItemComponentTrigger.Type.WaterOutlet, null, null);
            water = model.Find("Water");
            waterSprite = water.GetComponent<SpriteRenderer>();
            waterSprite.color = itemData.bodyColor;
        }

        protected void InitComponentTrigger(GameObject obj, ItemComponentTrigger.Type type,
            ItemComponentTrigger.EnterCollision onEnter, ItemComponentTrigger.ExitCollision onExit)
        {
            // Moves the object onto the item component layer before adding the trigger component.
            obj.layer = Const.LayerConst.ITEM_COMPONENT;
            ItemComponentTrigger trigger = obj.AddComponent<ItemComponentTrigger>();
            // Binds the new trigger to this dispenser with the given type.
            trigger.Init(this, type, null, null, null);
        }

        /// <summary>
        /// 添加目标Item
        /// </summary>
        public void AddTargetItem(BaseItem item)
        {
            if (!targetItems.Contains(item))
            {
                targetItems.Add(item);
            }
            UpdateWaterState();
        }

        /// <summary>
        /// 移除目标Item
        /// </summary>
        public void RemoveTargetItem(BaseItem item)
        {
            if (targetItems.Contains(item))
            {
                targetItems.Remove(item);
            }
            UpdateWaterState();
        }

        /// <summary>
        /// 更新水的显示状态
        /// </summary>
        private void UpdateWaterState()
        {
            // An empty list hides the water. One or more registered items show it.
            if (targetItems.Count < 1)
            {
                water.gameObject.SetActive(false);
            }
            else
            {
                water.gameObject.SetActive(true);
            }
        }
    }
}
