/*
 * Turns a plant into its next form. GrowUp swaps this item in the scene for the item whose id is
 * the first entry of changeIds, places the new item where the old one was, sorts its depth, and
 * plays an explosion sound with two effects.
 */
using Game.Const;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using UnityEngine;

namespace Game.Component
{
    public class GrowPlantItem : BaseItem
    {
        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public bool CanGrowUp()
        {
            // True whenever changeIds is non-null; GrowUp reads entry 0.
            return itemData.changeIds != null;
        }

        public BaseItem GrowUp()
        {
            if (itemData.changeIds == null)
            {
                return null;
            }

            // Parent, depth type and attach type are read before ChangeItem so the new item can be
            // attached the same way.
            BaseItem plantParent = parentItem;
            DepthType plantDepthType = depthSystem.depthType;
            BaseItem.AttachType plantAttachType = attachType;
            BaseItem item = Scene.Instance.ChangeItem(this, itemData.changeIds[0]);
            if (plantParent != null)
            {
                plantParent.AttachItem(item, plantDepthType, plantAttachType, true);
            }
            else
            {
                // With no parent, the new item is dropped at this item's position instead.
                item.DropDown(base.transform.position, true);
            }
            item.depthSystem.SortBaseNode();
            AudioManager.Instance.PlaySound(AudioConst.EXPLODE, 0);
            // Both effects are placed above the item (0.6 and 0.4 up) at z -1.
            EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, base.transform.position + new Vector3(0, 0.6f, -1), 1);
            EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, base.transform.position + new Vector3(0, 0.4f, -1), 3);
            return item;
        }
    }
}
