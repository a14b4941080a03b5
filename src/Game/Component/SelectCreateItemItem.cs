/*
 * Offers a choice of items. Each child of "Displayer" is one option, and only the selected child
 * is shown. A quick tap on the displayer moves to the next option and wraps to the first. Pressing
 * "BtnConfirm" spawns the item named by the selected child at "CreatePoint", unless
 * archiveData.createIndexs already holds itemData.createAmount entries. The selected index is
 * saved as the state.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using SimpleJSON;

namespace Game.Component
{
    //选择创建物品
    public class SelectCreateItemItem : BaseItem
    {
        private int selectIndex;
        private Transform displayer;
        private Transform btnConfirm;


        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            displayer = model.Find("Displayer");
            // Both parts are put on the check-area layer so the touch raycasts, which mask only
            // that layer, can hit them.
            displayer.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            btnConfirm = model.Find("BtnConfirm");
            btnConfirm.gameObject.layer = LayerConst.ITEM_CHECK_AREA;

            SetDisplayerImage(data.state);
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // A zero-direction ray works as a point test at the touch position.
            RaycastHit2D hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15, 1 << LayerConst.ITEM_CHECK_AREA);
            if (hit.collider!=null && hit.collider.transform == btnConfirm)
            {
                // The button looks pressed even when the limit is reached; TouchUp restores it.
                SetBtnState(btnConfirm, true);

                if (archiveData.createIndexs.Count >= itemData.createAmount)
                {
                    AudioManager.Instance.PlaySound(AudioConst.ERROR, 0);
                    return;
                }

                Transform curTrans = displayer.GetChild(selectIndex);
                if (curTrans != null)
                {
                    // The name of the selected child is used as the id of the item to create.
                    string id = curTrans.transform.name;

                    Transform createPoint = model.Find("CreatePoint");

                    BaseItem newItem = Game.Main.View.Scene.Instance.CreateItem(id, createPoint.position, 0);
                    if (newItem != null)
                    {
                        AddCreateItem(newItem);
                        // The new item is dropped from CreatePoint, and the sound and effects mark
                        // the spawn.
                        newItem.DropDown(newItem.transform.position, false);
                        AudioManager.Instance.PlaySound(AudioConst.EXPLODE, 0);
                        EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, newItem.transform.position + new Vector3(0, 0.4f, -0.0004f), 2);
                        EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, transform.position + new Vector3(0, 0.4f, -0.0004f), 3);
                    }
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            SetBtnState(btnConfirm, false);
        }

        private void SetBtnState(Transform trans,bool isDown)
        {
            trans.Find("Down").SetObjectActive(isDown);
            trans.Find("Up").SetObjectActive(!isDown);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            RaycastHit2D hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero,15,1<<LayerConst.ITEM_CHECK_AREA );
            if (hit.collider != null && hit.collider.transform == displayer)
            {
                // Moves to the next option. With three children, index 2 becomes 3 and
                // SetDisplayerImage wraps it to 0.
                SetDisplayerImage(selectIndex + 1);
                AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
            }
        }
        
        private void SetDisplayerImage(int index)
        {
            // selectIndex starts at 0, so a saved state of 0 returns here in Init and the children
            // keep their prefab active flags.
            if (displayer.childCount == 0 || selectIndex == index)
            {
                return;
            }
            selectIndex = index;

            //超出范围时设为0
            if (selectIndex >= displayer.childCount)
            {
                selectIndex = 0;
            }

            for (int i = 0; i < displayer.childCount; i++)
            {
                if (selectIndex == i)
                {
                    displayer.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    displayer.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The saved index comes back as data.state in Init.
        /// </summary>
        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.STATE] = selectIndex;
        }
    }
}
