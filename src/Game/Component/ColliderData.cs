/*
 * Small data holders for collision and placement results. ColliderData carries the collider with
 * either a plain item or a component trigger; in the trigger case it takes item from the trigger's
 * owner, so item is filled either way. PlacePointData pairs a success flag with a position.
 */
using UnityEngine;

namespace Game.Component
{
    public class ColliderData
    {
        public Collider2D coll;
        public BaseItem item;
        public ItemComponentTrigger trigger;

        public ColliderData(Collider2D coll, BaseItem item)
        {
            this.coll = coll;
            this.item = item;
        }

        public ColliderData(Collider2D coll, ItemComponentTrigger trigger)
        {
            this.coll = coll;
            this.trigger = trigger;
            this.item = trigger.owner;
        }
    }

    public class PlacePointData
    {
        public bool result;
        public Vector2 position;

        public PlacePointData(bool result, Vector2 position)
        {
            this.result = result;
            this.position = position;
        }
    }
}
