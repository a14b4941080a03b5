/*
 * Drops a product from a vending machine's outlet on each quick touch, up to itemData.createAmount
 * items. CreateItem asks the parent VendingMachineItem for a spawn point and creates the first id
 * in createIds there. It then attaches the new item behind the parent and records it through
 * AddCreateItem. AddCreateItem and RemoveCreateItem both call UpdateState, which hides the outlet
 * model while the recorded count is at the limit and shows it once the count is below it.
 */
using Game.Core;
using Game.Main.View;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 自动售货机的出口Item类
    /// </summary>
    public class VendingMachineBoxItem : BaseItem
    {
        public VendingMachineBoxItem()
        { }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            UpdateState(); //清空状态
        }

        /// <summary>
        /// 创建物品
        /// </summary>
        private BaseItem CreateItem()
        {
            // 检查数量
            if (archiveData.createIndexs.Count < itemData.createAmount
                && itemData.createIds != null
                && parentItem != null && parentItem.itemData.scriptType == Const.ItemScriptTypeConst.VENDING_MACHINE)
            {
                Vector3 pos = ((VendingMachineItem)parentItem).GetCreatePosition();
                BaseItem haveCreateItem = Singleton<Scene>.Instance.CreateItem(itemData.createIds[0], pos, 0);
                if (haveCreateItem != null)
                {
                    parentItem.AttachItem(haveCreateItem, DepthType.Back, AttachType.Place, false);
                    haveCreateItem.depthSystem.SortBaseNode();
                    AddCreateItem(haveCreateItem);
                    haveCreateItem.DropDown(pos, true);
                    return haveCreateItem;
                }
            }
            return null;
        }

        // 获取已创建的指定物品数量
        private int GetCreateItemAmount(int itemId)
        {
            // Counts the entries in createIndexs that equal itemId, returning 0 for an empty list.
            int result = 0;
            for (int i = 0; i < archiveData.createIndexs.Count; i++)
            {
                if (archiveData.createIndexs[i] == itemId)
                {
                    result++;
                }
            }
            return result;
        }

        public override void AddCreateItem(BaseItem item)
        {
            base.AddCreateItem(item);
            UpdateState();
        }

        public override void RemoveCreateItem(BaseItem item)
        {
            base.RemoveCreateItem(item);
            UpdateState();
        }

        public void UpdateState()
        {
            // Hides the whole model game object, so a full outlet disappears until the count falls
            // below createAmount.
            if (archiveData.createIndexs.Count >= itemData.createAmount)
            {
                model.gameObject.SetActive(false);
            }
            else
            {
                model.gameObject.SetActive(true);
            }
        }

        public override void QuicklyTouch(Game.Main.Model.TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            CreateItem();
        }
    }
}
