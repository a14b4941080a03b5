/*
 * A platform that accepts only the item whose id, written as a string, equals its own
 * scriptParams, and otherwise applies the base placement rules.
 */
using UnityEngine;
using Game.Main.Model;

namespace Game.Component
{
    public class IDPlatformItem : BaseItem
    {
        public IDPlatformItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);          
        }

        public override bool CanPlaceItem(BaseItem item)
        {
            if (!item.itemData.id.ToString().Equals(this.itemData.scriptParams))
            {
                return false;
            }
            return base.CanPlaceItem(item);
        }
    }
}
