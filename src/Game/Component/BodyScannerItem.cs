/*
 * Scanner bed with two mode buttons that drives the BodyScannerDisplayerItem found in the scene.
 * Tapping a button switches between Game1 and Game2, highlights that button and refreshes the
 * screen. Attaching or releasing an item also refreshes it, showing the chosen mode while anything
 * is attached and nothing when empty. When a child reports an attach, Game1 plays the pill
 * animation with a blink for pill-type items, and Game2 starts a path animation for any item. The
 * chosen mode is saved and restored.
 */
using UnityEngine;
using Game.Core;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Const;
using Game.XH;

namespace Game.Component
{
    public class BodyScannerItem : BaseItem
    {
        public enum State
        {
            Game1,
            Game2
        }

        private State state;

        private Transform btnGame1;
        private Transform btnGame2;

        private BaseItem displayer;

        public BodyScannerItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            btnGame1 = model.Find("BtnGame1");
            // Buttons go on the check-area layer so TouchDown can hit-test them apart from item
            // colliders.
            btnGame1.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            btnGame1.SetLocalZ(-0.00001f);
            btnGame2 = model.Find("BtnGame2");
            btnGame2.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            btnGame2.SetLocalZ(-0.00001f);

            SetState((State)data.state);
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            // The screen is refreshed only when the attach succeeded.
            bool result = base.AttachItem(item, depthType, attachType, updatePosition);
            if (result)
            {
                CheckScannerState();
            }
            return result;
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            CheckScannerState();
        }

        private void CheckScannerState()
        {
            // The displayer is found lazily and cached. With none in the scene, every screen
            // update here is skipped.
            if (displayer == null)
            {
                displayer = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.BODY_SCANNER_DISPLAYER);
            }
            if (displayer == null)
                return;

            // Any attached child selects the mode's screen, so Game2 with one child gives type 2
            // and no children gives type 0.
            if (childItems.Count > 0)
            {
                if (state == State.Game1)
                {
                    ((BodyScannerDisplayerItem)displayer).SetDisplayerType(1);
                }
                else
                {
                    ((BodyScannerDisplayerItem)displayer).SetDisplayerType(2);
                }
            }
            else
            {
                ((BodyScannerDisplayerItem)displayer).SetDisplayerType(0);
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);

            // Hit-tests the touch point against the button layer only. A touch anywhere else
            // changes nothing beyond the base behaviour.
            var hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if (hit.collider != null)
            {
                if (hit.collider.transform == btnGame1)
                {
                    SetState(State.Game1);
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
                }
                else if (hit.collider.transform == btnGame2)
                {
                    SetState(State.Game2);
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
                }
            }
        }

        public override void OnChildDoThing(BaseItem item, ChildDoThingType type, object parms)
        {
            base.OnChildDoThing(item, type, parms);

            // parms is treated as the attached item. displayer is checked because it stays null
            // when the scene has no displayer item.
            if (type == ChildDoThingType.AttachItem)
            {
                BaseItem childItem = (BaseItem)parms;

                if (childItem != null)
                {
                    if (state == State.Game1)
                    {
                        //游戏一，子物体是眼图玩法拼图类型的物体，就播放动画
                        if (childItem.itemData.type == ItemTypeConst.PILL && displayer != null)
                        {
                            SpriteRenderer spriteRender = childItem.model.GetComponent<SpriteRenderer>();
                            ((BodyScannerDisplayerItem)displayer).PlayGame1Anim(spriteRender);

                            //眼睛亮了
                            Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK);
                            // The blink effect is placed 0.7 above the reporting item and slightly
                            // in front of it on z.
                            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0.7f, -0.003f), 3);
                        }
                    }
                    else if (state == State.Game2 && displayer != null)
                    {
                        //有物体吸附就播放动画
                        ((BodyScannerDisplayerItem)displayer).PlayGame2Anim();
                    }
                }
            }
        }

        /// <summary>
        /// Only the chosen button's highlight sprite is shown. The screen is refreshed so that,
        /// with an item attached, changing mode switches the displayed screen at once.
        /// </summary>
        private void SetState(State val)
        {
            state = val;
            if (state == State.Game1)
            {
                btnGame1.Find("Sprite").gameObject.SetActive(true);
                btnGame2.Find("Sprite").gameObject.SetActive(false);
            }
            else
            {
                btnGame1.Find("Sprite").gameObject.SetActive(false);
                btnGame2.Find("Sprite").gameObject.SetActive(true);
            }
            CheckScannerState();
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // Saved as an int in State order, so Game1 is stored as 0 and Game2 as 1.
            obj[AttributeName.STATE] = (int)state;
        }
    }
}
