/*
 * Platform that accepts an item only when the item is not below it.
 */
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
    public class SpecialPlatformItem : BaseItem
    {
        public SpecialPlatformItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public override bool CanPlacePoint(BaseItem item)
        {
            // A missing item or transform rejects the placement outright.
            if (item == null || item.transform == null || transform == null)
            {
                return false;
            }

            // Compares world y, so an item even slightly lower than the platform's pivot is
            // refused before the base checks run.
            if (item.transform.position.y < transform.position.y)
            {
                return false;
            }
            return base.CanPlacePoint(item);
        }
    }
}
