/*
 * Eraser item that, while dragged, looks for a paint board under the touch point and asks it to
 * erase a box the size of the eraser's collider. The box spans the collider width centred on the
 * item's x, from the item's y upward by the collider height.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Const;

namespace Game.Component
{
    public class BoardEraserItem : BaseItem
    {
        private float width;
        private float height;

        public BoardEraserItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            if (coll != null)
            {
                width = coll.size.x;
                height = coll.size.y;
            }
        }

        public override void TouchMove(TouchEventData touchEventData)
        {
            base.TouchMove(touchEventData);

            if (coll != null)
            {
                // A zero-direction raycast returns every ITEM-layer collider at the touch point.
                // Only the first paint board found is erased, then the method returns.
                var hits = Physics2D.RaycastAll(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM);
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider != null)
                    {
                        BaseItem item = hits[i].collider.transform.parent.GetComponent<BaseItem>();
                        if (item != null && item.itemData.scriptType == ItemScriptTypeConst.PAINT_BOARD)
                        {
                            ((PaintBoardItem)item).Eraser(new Vector2(transform.position.x - width / 2, transform.position.y), new Vector2(transform.position.x + width / 2, transform.position.y + height));
                            return;
                        }
                    }
                }
            }
        }
    }
}
