/*
 * A dispenser that, on touch, spawns a random item from its list straight into the player's drag,
 * up to createAmount items counted by the archive's createIndexs. Child objects under State show
 * how many remain: UpdateState activates the first child whose threshold is at least the remaining
 * count and hides the rest. It runs on reset, after each spawn, and when a created item is
 * removed.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Core;
using Game.Main.View;
using Game.Manager;
using Game.Const;
using Game.XH;

namespace Game.Component
{
    public class ItemCreatorBItem : BaseItem
    {
        private Transform stateTrans;
        private int stateNum;
        private int step;
        public ItemCreatorBItem()
            : base()
        { 
        
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.stateTrans = model.Find("State");
            this.stateNum = stateTrans.childCount;
            // Threshold spacing as a ceiling division of createAmount by stateNum-1; for example
            // 10 items and 4 children give (10+2)/3 = 4, so the thresholds are 0, 4, 8 and 12.
            // Needs at least two children, since stateNum-1 is the divisor.
            this.step = (this.itemData.createAmount + stateNum - 2) / (stateNum - 1);
        }

        public override void ResetState()
        {
            base.ResetState();
            this.UpdateState();
        }

        private void UpdateState()
        {
            int leftAmount = itemData.createAmount - this.archiveData.createIndexs.Count;
            bool find = false;
            for (int i = 0; i < stateNum; i++)
            {
                Transform trans = this.stateTrans.GetChild(i);
                // Each child is renamed to its threshold. With 10 items and 3 taken, 7 remain, and
                // the first threshold of at least 7 is 8, so child 2 shows.
                int stateAmount = i * step;
                trans.name = stateAmount.ToString();
                if (!find && leftAmount<=stateAmount)
                {
                    find = true;
                    XHTransform.SetObjectActive(trans,true);
                }
                else
                {
                    XHTransform.SetObjectActive(trans, false);
                }
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            if (this.itemData.createIds != null && this.archiveData.createIndexs.Count < this.itemData.createAmount)
            {
                // Random.Range with int bounds excludes the upper bound, so any index in the id
                // list can be picked.
                BaseItem item = Singleton<Scene>.Instance.CreateItem(this.itemData.createIds[Random.Range(0, this.itemData.createIds.Length)], touchEventData.curPos,0);
                if (item != null)
                {
                    // The item data's attach type is shifted by one before the cast.
                    this.AttachItem(item,  (DepthType)this.itemData.placeSortType, (AttachType)(this.itemData.placeAttachType+1), true);
                    this.AddCreateItem(item);
                    // Passes the current touch to the new item, so the same gesture drags it away.
                    touchEventData.selectItem = item;
                    touchEventData.selectItem.TouchDown(touchEventData);
                    this.UpdateState();
                }            
            }
        }

        public override void RemoveCreateItem(BaseItem item)
        {
            base.RemoveCreateItem(item);
            this.UpdateState();
        }
    }
}
