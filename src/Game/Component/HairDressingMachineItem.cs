/*
 * Runs a hair salon machine. Its display shows a preview head, the left and right buttons cycle
 * the hair style through a range read from scriptParams, and the confirm button lowers a head
 * cover over a seated character and gives that character the previewed style. TouchDown hit-tests
 * the three buttons, LateUpdate plays the cover animation as a timed state machine, and TouchUp
 * resets the button sprites. The chosen style id is saved by PackData and read back by Init from
 * the archive state.
 */
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using System;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    public class HairDressingMachineItem : BaseItem
    {
        /// <summary>
        /// Static is idle and is the only state that accepts touches. MoveDown, StayDown1,
        /// StayDown2 and MoveUp form one confirm cycle, and Error is a short bounce played when no
        /// seated character is found.
        /// </summary>
        public enum State
        {
            Static,
            MoveDown,
            StayDown1,
            StayDown2,
            MoveUp,
            Error
        }
        /// <summary>
        /// Local y of the head cover when raised and when lowered; the BACK pair does the same for
        /// backMask, and both pairs move by 0.46.
        /// </summary>
        private const float UP_POSITION = 5;
        private const float DOWN_POSITION = 4.54f;
        private const float BACK_UP_POSITION = 2.6f;
        private const float BACK_DOWN_POSITION = 2.14f;

        private int hairId;
        private int minHairId;
        private int maxHairId;
        private State state;
        private Transform display;
        private Transform headCover;
        private SpriteRenderer frontHair;
        private SpriteRenderer backHair;
        private CharacterItem selectCharacter;
        /// <summary>
        /// Seconds spent in the current state; reset to 0 on each transition into a timed state.
        /// </summary>
        private float stateTime;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            headCover = model.Find("HeadCover");
            // The buttons go on the ITEM_CHECK_AREA layer so the raycast in TouchDown, which is
            // masked to that layer, can hit them. The small z offsets stack the cover, buttons,
            // head and hair layers.
            headCover.Find("ConfirmBtn").gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            XH.XHTransform.SetLocalZ(headCover.Find("ConfirmBtn"), -0.00001f);
            headCover.localPosition = new Vector3(headCover.localPosition.x, headCover.localPosition.y, 0.00002f);

            display = model.Find("Display");
            display.Find("LeftBtn").gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            XH.XHTransform.SetLocalZ(display.Find("LeftBtn"), -0.00001f);
            display.Find("RightBtn").gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            XH.XHTransform.SetLocalZ(display.Find("RightBtn"), -0.00001f);

            XH.XHTransform.SetLocalZ(display.Find("Head"), -0.00001f);
            XH.XHTransform.SetLocalZ(display.Find("Head/Face"), -0.00001f);

            var color = display.Find("Color");
            XH.XHTransform.SetLocalZ(color, 0.00001f);
            SpriteRenderer backColor = color.GetComponent<SpriteRenderer>();
            // The display background is tinted with the item's body color.
            backColor.color = itemData.bodyColor;

            frontHair = display.Find("Head/FrontHair/Sprite").GetComponent<SpriteRenderer>();
            XH.XHTransform.SetLocalZ(display.Find("Head/FrontHair"), -0.00001f);

            backHair = display.Find("Head/BackHair/Sprite").GetComponent<SpriteRenderer>();
            XH.XHTransform.SetLocalZ(display.Find("Head/BackHair"), 0.00001f);

            // scriptParams must be "min,max" with both parts parsing as integers, or int.Parse
            // throws. A saved state of 0 counts as unset and becomes min.
            hairId = data.state;
            string[] scriptParams = itemData.scriptParams.Split(',');
            minHairId = int.Parse(scriptParams[0]);
            maxHairId = int.Parse(scriptParams[1]);
            if (hairId == 0)
            {
                hairId = minHairId;
            }
            SetHair(hairId);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            // The cover timeline runs in four stages. MoveDown lowers the cover in 0.5 s
            // (stateTime·2 reaches 1) but holds until 0.7 s, StayDown1 applies the hair after 0.65
            // s, StayDown2 waits 1.6 s, and MoveUp raises the cover in 0.5 s, about 3.45 s in all.
            if (state != State.Static)
            {
                stateTime += Time.deltaTime;
                if (state == State.MoveDown)
                {
                    XH.XHTransform.SetLocalY(headCover, Mathf.Lerp(UP_POSITION, DOWN_POSITION, stateTime * 2));
                    XH.XHTransform.SetLocalY(backMask, Mathf.Lerp(BACK_UP_POSITION, BACK_DOWN_POSITION, stateTime * 2));
                    if (stateTime >= 0.7)
                    {
                        stateTime = 0;
                        state = State.StayDown1;
                        if (selectCharacter != null)
                        {
                            AudioManager.Instance.PlaySound(AudioConst.HAIR_CHANGE);
                        }
                    }
                }
                else if (state == State.StayDown1)
                {
                    // The character's hair changes here, while the cover is down, and the collider
                    // disabled at confirm is turned back on.
                    if (stateTime > 0.65f)
                    {
                        stateTime = 0;
                        state = State.StayDown2;
                        if (selectCharacter != null)
                        {
                            selectCharacter.SetHair(hairId);
                            selectCharacter.SetColliderEnabled(true);
                            EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, selectCharacter.transform.position + new Vector3(0, 2.8f, -0.001f), 2);
                            EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, selectCharacter.transform.position + new Vector3(0, 2.8f, -0.001f), 3);
                        }
                    }
                }
                else if (state == State.StayDown2)
                {
                    if (stateTime > 1.6f)
                    {
                        stateTime = 0;
                        state = State.MoveUp;
                    }
                }
                else if (state == State.MoveUp)
                {
                    XH.XHTransform.SetLocalY(headCover, Mathf.Lerp(DOWN_POSITION, UP_POSITION, stateTime * 2));
                    XH.XHTransform.SetLocalY(backMask, Mathf.Lerp(BACK_DOWN_POSITION, BACK_UP_POSITION, stateTime * 2));
                    if (stateTime >= 0.5f)
                    {
                        stateTime = 0;
                        state = State.Static;
                    }
                }
                else if (state == State.Error)
                {
                    // The Error bounce stops 0.26 short of full depth: it goes down to 4.8 in 0.2
                    // s, back up to 5 in the next 0.2 s, then returns to idle. stateTime is left
                    // as is because TouchDown zeroes it when entering a state.
                    if (stateTime <= 0.2f)
                    {
                        XH.XHTransform.SetLocalY(headCover, Mathf.Lerp(UP_POSITION, DOWN_POSITION + 0.26f, stateTime * 5));
                        XH.XHTransform.SetLocalY(backMask, Mathf.Lerp(BACK_UP_POSITION, BACK_DOWN_POSITION + 0.26f, stateTime * 5));
                    }
                    else if (stateTime <= 0.4f)
                    {
                        XH.XHTransform.SetLocalY(headCover, Mathf.Lerp(DOWN_POSITION + 0.26f, UP_POSITION, (stateTime - 0.2f) * 5));
                        XH.XHTransform.SetLocalY(backMask, Mathf.Lerp(BACK_DOWN_POSITION + 0.26f, BACK_UP_POSITION, (stateTime - 0.2f) * 5));
                    }
                    else
                    {
                        state = State.Static;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the id into [minHairId, maxHairId] by one step: below min becomes max and above
        /// max becomes min. Example: with range 3 to 7, pressing left at 3 gives 2, which becomes
        /// 7. The preview copies the sprite and local position from the matching FrontHair and
        /// BackHair children of the shared character template, and clears the sprite for a layer
        /// that has no child with that id.
        /// </summary>
        private void SetHair(int id)
        {
            if (id < minHairId)
            {
                hairId = maxHairId;
            }
            else if (id > maxHairId)
            {
                hairId = minHairId;
            }
            else
            {
                hairId = id;
            }

            Transform heads = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            Transform tf = heads.Find("Model/Body/Head/FrontHair/" + hairId);
            if (tf == null)
            {
                frontHair.sprite = null;
            }
            else
            {
                frontHair.transform.localPosition = tf.localPosition;
                frontHair.sprite = tf.GetComponent<SpriteRenderer>().sprite;
            }

            tf = heads.Find("Model/Body/Head/BackHair/" + hairId);
            if (tf == null)
            {
                backHair.sprite = null;
            }
            else
            {
                backHair.transform.localPosition = tf.localPosition;
                backHair.sprite = tf.GetComponent<SpriteRenderer>().sprite;
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            // Touches are ignored while any animation runs.
            if (state != State.Static)
            {
                return;
            }

            // A zero cast direction tests only the touch point. The grandparent check keeps hits
            // to buttons on this machine, which sit two levels under model (cover or display, then
            // button).
            RaycastHit2D hit2D = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if (hit2D.collider != null && hit2D.collider.transform.parent.parent == model)
            {
                if (hit2D.collider.transform.name.Equals("ConfirmBtn"))
                {
                    // Searches the seated items (canSit) attached to the machine for a character
                    // child. The first one found starts the cycle, and the state check ends the
                    // outer loop after it.
                    for (int i = 0; i < childItems.Count && state == State.Static; i++)
                    {
                        BaseItem item = childItems[i];
                        if (item.itemData.canSit)
                        {
                            for (int j = 0; j < item.childItems.Count; j++)
                            {
                                BaseItem childItem = item.childItems[j];
                                if (childItem.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                                {
                                    selectCharacter = (CharacterItem)childItem;
                                    selectCharacter.SetColliderEnabled(false);
                                    state = State.MoveDown;
                                    stateTime = 0;
                                    AudioManager.Instance.PlaySound(AudioConst.BTN_1);
                                    break;
                                }
                            }
                        }
                    }
                    // No seated character was found, so the error bounce plays instead.
                    if (state == State.Static)
                    {
                        state = State.Error;
                        stateTime = 0;
                        AudioManager.Instance.PlaySound(AudioConst.ERROR);
                    }
                    SetBtnConfirmState(true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1);
                }
                else if (hit2D.collider.transform.name.Equals("LeftBtn"))
                {
                    // SetHair wraps the changed id and writes it back to hairId.
                    hairId--;
                    SetHair(hairId);
                    SetBtnLeftState(true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1);
                }
                else if (hit2D.collider.transform.name.Equals("RightBtn"))
                {
                    hairId++;
                    SetHair(hairId);
                    SetBtnRightState(true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1);
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        { 
            base.TouchUp(touchEventData);
            // All three buttons go back to their up sprite, whichever one was pressed.
            SetBtnConfirmState(false);
            SetBtnLeftState(false);
            SetBtnRightState(false);
        }
        
        private void SetBtnLeftState(bool isDown)
        {
            XHTransform.SetObjectActive(display.Find("LeftBtn/Down"), isDown);
            XHTransform.SetObjectActive(display.Find("LeftBtn/Up"), !isDown);
        }

        private void SetBtnRightState(bool isDown)
        {
            XHTransform.SetObjectActive(display.Find("RightBtn/Down"), isDown);
            XHTransform.SetObjectActive(display.Find("RightBtn/Up"), !isDown);
        }

        private void SetBtnConfirmState(bool isDown)
        {
            XHTransform.SetObjectActive(headCover.Find("ConfirmBtn/Down"), isDown);
            XHTransform.SetObjectActive(headCover.Find("ConfirmBtn/Up"), !isDown);
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Stores the current style id as the state that Init reads back.
            obj[AttributeName.STATE] = hairId;
        }
    }
}
