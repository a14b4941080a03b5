/*
 * On a quick tap with nothing attached, it replaces itself through Scene.ChangeItem with the item
 * whose id is first in changeIds, then drops the new item at its position.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using Game.Main.View;

namespace Game.Component
{
    public class SleepingBedItem : BaseItem
    {

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }
        
        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // An occupied bed ignores the tap.
            if (childItems.Count <= 0)
            {
                if (itemData.changeIds != null)
                {
                    //开睡眠为index 0
                    BaseItem item=Scene.Instance.ChangeItem(this, itemData.changeIds[0]);
                    item.DropDown(item.transform.position,true);
                }
            }
        }


    }

}
