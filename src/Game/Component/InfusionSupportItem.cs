/*
 * An infusion stand that holds one bag on its pipe and links to a bracelet whose id is stored in
 * scriptParams. The pipe becomes an InfusionBagBox component trigger. An InfusionBagItem finds
 * that trigger in its collision check and calls ChangeInfusionBag, which drops any current bag,
 * attaches the new one with effects, and stores it so MinusBagFill can drain it for the bracelet.
 * SetLayer tells the bracelet whether it may attach, and a held bag's colliders stay off while it
 * is on the stand.
 */
using UnityEngine;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.Const;

namespace Game.Component
{
    public class InfusionSupportItem : BaseItem
    {
        private InfusionBraceletItem braceletItem;
        private InfusionBagItem bagItem;

        public InfusionSupportItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            Transform pipe = model.Find("Pipe");
            // No enter, exit or attach callbacks are passed, because bags read this trigger during
            // their own collision checks.
            this.InitComponentTrigger(pipe.gameObject, ItemComponentTrigger.Type.InfusionBagBox);
        }

        protected void InitComponentTrigger(GameObject obj, ItemComponentTrigger.Type type)
        {
            obj.layer = LayerConst.ITEM_COMPONENT;
            ItemComponentTrigger trigger = obj.AddComponent<ItemComponentTrigger>();
            trigger.Init(this, type, null, null, null);
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, BaseItem.AttachType attachType, bool updatePosition)
        {
            bool ret = base.AttachItem(item, depthType, attachType, updatePosition);
            // A held bag has its colliders disabled; ReleaseAttachItem turns them back on.
            if (ret && item.itemData.scriptType == ItemScriptTypeConst.INFUSION_BAG)
            {
                item.SetAllCollidersEnabled(false);
                this.bagItem = (InfusionBagItem)item;
            }
            return ret;
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            if (item != null && item.itemData.scriptType == ItemScriptTypeConst.INFUSION_BAG)
            {
                item.SetAllCollidersEnabled(true);
                // The stored reference is cleared only when the released bag is the one being
                // tracked.
                if (this.bagItem == item)
                {
                    this.bagItem = null;
                }
            }
        }

        public bool ChangeInfusionBag(BaseItem item)
        {
            // Searches the children for the current bag instead of relying on the stored
            // reference.
            BaseItem oldItem = this.GetInfusionBag();
            if (oldItem != null)
            {
                this.ReleaseAttachItem(oldItem);
                // The old bag drops from its own x and z at the support's y.
                oldItem.DropDown(new Vector3(oldItem.transform.position.x, this.transform.position.y, oldItem.transform.position.z),false);
            }
            // If attaching fails, no effects play and false sends the bag back to the base
            // collision handling; the old bag has already been dropped by then.
            if (this.AttachItem(item, DepthType.Front, BaseItem.AttachType.PlacePoint, true))
            {
                Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE, 0);
                // Effects appear 0.4 above the new bag with a slightly smaller z.
                Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, item.transform.position + new Vector3(0, 0.4f,-0.0004f), 2f);
                Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0.4f, -0.0004f), 3f);
                return true;
            }
            return false;
        }

        private BaseItem GetInfusionBag()
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                BaseItem item = this.childItems[i];
                if (item.itemData.scriptType == ItemScriptTypeConst.INFUSION_BAG)
                {
                    return item;
                }
            }
            return null;
        }

        public void MinusBagFill(float val)
        {
            if (this.bagItem != null)
            {
                this.bagItem.MinusFillAmount(val);
            }
        }

        public override void SetLayer(int layer,int mapId)
        {
            base.SetLayer(layer, mapId);
            if (this.braceletItem == null)
            {
                // Looked up by id on the first call and cached; if nothing is found, the lookup is
                // tried again on the next call.
                BaseItem item = Singleton<Scene>.Instance.GetItemById(this.itemData.scriptParams);
                if (item != null)
                {
                    // The cast throws if the id names an item that is not a bracelet.
                    this.braceletItem = (InfusionBraceletItem)item;
                }
            }
            if (this.braceletItem != null)
            {
                // In the storage box layer the bracelet cannot attach and is pulled off any
                // character.
                if (layer == GameConst.LAYER_STORAGE_BOX)
                {
                    this.braceletItem.SetCanAttach(false);
                }    
                else
                {
                    this.braceletItem.SetCanAttach(true);
                }
            }
        }

        /// <summary>
        /// Bags are skipped, so enabling child colliders never turns on the colliders of a bag held
        /// on the pipe.
        /// </summary>
        public override void SetChildsColliderEnabled(bool val)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                BaseItem item = this.childItems[i];
                if (item != null && item.itemData.scriptType != ItemScriptTypeConst.INFUSION_BAG)
                {
                    item.SetAllCollidersEnabled(val);
                }
            }
        }
    }
}
