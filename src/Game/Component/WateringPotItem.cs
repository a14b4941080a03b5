/*
 * A watering can that makes a flowerpot or mound grow when it is held over one long enough while
 * dragged. During a drag, each LateUpdate box-casts on the item layer, sorts the hits by z, and
 * picks as target the first hit whose parent is a growable flowerpot or mound. Staying on the same
 * collider for TIME_SUM seconds calls that item's GrowUp. Losing the target, or TouchUp, clears
 * the target and the timer. The drag effect shows only between TouchDown and TouchUp.
 */
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 浇花壶
    /// </summary>
    public class WateringPotItem : BaseItem
    {
        // 浇水时间
        private const float TIME_SUM = 2f;
        // 当前触碰的对象
        private Collider2D targetObject;
        // 当前触碰的道具
        private BaseItem targetItem;
        // 停留时长
        private float stayTimer;

        public WateringPotItem()
        {

        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            // Detection runs only while dragging. The cast box is 0.644 by 1.387, offset left and
            // down from the item. It is cast with a zero direction, so only colliders overlapping
            // the box count.
            if (isDrag == true)
            {
                // 射线检测
                RaycastHit2D[] raycastHit2Ds = Physics2D.BoxCastAll(transform.position + new Vector3(-0.666f, -0.331f, 0), new Vector2(0.644f, 1.387f),
                    0, Vector2.zero, 15, 1 << Const.LayerConst.ITEM);
                if (raycastHit2Ds.Length > 0)
                {
                    // Bubble sort by ascending collider z. Each pass carries the smallest
                    // remaining z down to index i, so hits with z 3, 1, 2 end up ordered 1, 2, 3
                    // and are tried in that order.
                    for (int i = 0; i < raycastHit2Ds.Length - 1; i++)
                    {
                        for (int j = raycastHit2Ds.Length - 1; j > i; j--)
                        {
                            if (raycastHit2Ds[j - 1].collider.transform.position.z > raycastHit2Ds[j].collider.transform.position.z)
                            {
                                RaycastHit2D temp = raycastHit2Ds[j];
                                raycastHit2Ds[j] = raycastHit2Ds[j - 1];
                                raycastHit2Ds[j - 1] = temp;
                            }
                        }
                    }
                }

                bool ishit = false;
                for (int i = 0; i < raycastHit2Ds.Length; i++)
                {
                    RaycastHit2D rayCast = raycastHit2Ds[i];
                    if (rayCast.collider != null)
                    {
                        // Candidates are first found by parent name and then confirmed by script
                        // type, so a parent whose name matches but whose script type differs is
                        // skipped.
                        if (rayCast.collider.transform.parent.name.Contains("Flowerpot") || rayCast.collider.transform.parent.name.Contains("Mound"))
                        {
                            BaseItem _item = rayCast.collider.transform.parent.GetComponent<BaseItem>();

                            if (_item.itemData.scriptType == Const.ItemScriptTypeConst.FLOWERPOT || _item.itemData.scriptType == Const.ItemScriptTypeConst.MOUND)
                            {
                                // A pot or mound that cannot grow further is skipped, which lets a
                                // growable one further along the sorted hits be chosen.
                                if (_item.itemData.scriptType == Const.ItemScriptTypeConst.FLOWERPOT && !((FlowerpotItem)_item).CanGrowUp())
                                {
                                    continue;
                                }
                                if (_item.itemData.scriptType == Const.ItemScriptTypeConst.MOUND && !((MoundItem)_item).CanGrowUp())
                                {
                                    continue;
                                }

                                // Only a different collider restarts the timer. Staying on the
                                // same collider keeps the accumulated time.
                                if (targetObject == null || targetObject != rayCast.collider)
                                {
                                    targetObject = rayCast.collider;
                                    targetItem = _item;
                                    stayTimer = 0;
                                }
                                ishit = true;
                                break;
                            }
                        }
                    }
                }
                // A frame with no qualifying hit drops the target and resets the timer.
                if (targetObject != null && !ishit)
                {
                    ResetTarget();
                }

                // 检测是否停留够时长
                if (targetItem != null && stayTimer < TIME_SUM)
                {
                    stayTimer += Time.deltaTime;
                    if (stayTimer >= TIME_SUM)
                    {
                        if (targetItem.itemData.scriptType == Const.ItemScriptTypeConst.FLOWERPOT)
                        {
                            ((FlowerpotItem)targetItem).GrowUp();
                        }
                        else if (targetItem.itemData.scriptType == Const.ItemScriptTypeConst.MOUND)
                        {
                            ((MoundItem)targetItem).GrowUp();
                        }
                        stayTimer = 0;
                    }
                }
            }
        }

        public override void TouchDown(Game.Main.Model.TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            Game.XH.XHTransform.SetObjectActive(model.Find("DragEfc"), true);
        }

        public override void TouchUp(Game.Main.Model.TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            Game.XH.XHTransform.SetObjectActive(model.Find("DragEfc"), false);
            ResetTarget();
        }

        /// <summary>
        /// 重置目标
        /// </summary>
        private void ResetTarget()
        {
            targetObject = null;
            targetItem = null;
            stayTimer = 0;
        }
    }
}
