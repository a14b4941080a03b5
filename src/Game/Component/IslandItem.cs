/*
 * An island whose platform carries two box colliders that either wall off its inside or free it.
 * When closed, the colliders form narrow walls at the left and right, and child platform items
 * lose their colliders. When open, the left collider widens across the platform, the right one is
 * disabled, and the child platforms become usable. IslandDoorItem calls SetIslandOpen whenever the
 * door's state changes.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Const;

namespace Game.Component
{
    public class IslandItem : BaseItem
    {
        private BoxCollider2D leftColl;
        private BoxCollider2D rightColl;

        private bool isOpen;

        public IslandItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            Transform platform = model.Find("Platform");
            BoxCollider2D[] colls = platform.GetComponents<BoxCollider2D>();
            // Needs at least two box colliders on Platform, taken in component order as left and
            // right.
            this.leftColl = colls[0];
            this.rightColl = colls[1];
        }


        public void SetIslandOpen(bool val)
        {
            this.isOpen = val;

            if (val)
            {
                // The left collider grows from 5.36 to 22.24 wide and is recentred at x -1.71, so
                // it spans the space the two walls bounded.
                this.leftColl.offset = new Vector2(-1.71f, 5.62f);
                this.leftColl.size = new Vector2(22.24f, 11.85f);
                this.rightColl.enabled = false;
                this.SetChildsColliderEnabled(true);
            }
            else 
            {
                this.leftColl.offset = new Vector2(-10.15f, 5.62f);
                this.leftColl.size = new Vector2(5.36f, 11.85f);
                this.rightColl.offset = new Vector2(7.75f, 5.52f);
                this.rightColl.size = new Vector2(3.37f, 11.58f);
                this.rightColl.enabled = true;
                this.SetChildsColliderEnabled(false);
            }
        }

        /// <summary>
        /// Only children of the island-platform type are toggled; other children keep their
        /// colliders.
        /// </summary>
        public override void SetChildsColliderEnabled(bool val)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                BaseItem item = this.childItems[i];
                if (item != null && item.itemData.type == ItemTypeConst.ISLAND_PLATFORM)
                {
                    item.SetAllCollidersEnabled(val);
                }
            }
        }
    }
}
