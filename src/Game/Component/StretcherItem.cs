/*
 * Stretcher whose platform accepts only physical characters and beds, deferring to the base rules
 * for those items and for a null item.
 */
using Game.Const;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    public class StretcherItem : BaseItem
    {
        public StretcherItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override bool CanPlaceOnPlatform(BaseItem item)
        {
            if (item != null && item.itemData.scriptType != ItemScriptTypeConst.PHYSICAL_CHARACTER && item.itemData.scriptType != ItemScriptTypeConst.BED)
            {
                return false;
            }
            return base.CanPlaceOnPlatform(item);
        }
    }
}
