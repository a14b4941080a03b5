/*
 * A bed that switches between Lie and Sit when its "BtnConfirm" is pressed. It plays the front and
 * back frame animations forward to sit or reversed to lie. If the first attached child is a
 * character, it re-attaches it with the matching attach type and, in LateUpdate, eases its local y
 * to the new height over 0.25 s while its collider is off. Attaching or releasing items also tells
 * the BodyDataItem whose id is in scriptParams whether to show its numbers. CanLie and CanSit
 * refuse during a change or in the wrong state.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using SimpleJSON;
using BasicScript.Component;

namespace Game.Component
{
    public class SitLieBeDItem : BaseItem
    {
        private enum State
        {
            Lie,Sit
        }

        /// <summary>
        /// Extra height added to the sit point above the 0.852 offset also used as the sitting
        /// target y.
        /// </summary>
        private const float DIF_Y = 0.25f;

        private State state;
        private Transform btnConfirm;
        private bool isChanging;
        private bool isChangeToSit;
        private FrameAnimation backAnim;
        private FrameAnimation frontAnim;
        private BaseItem character;
        private BodyDataItem bodyDataDisplayer;

        private Transform sitPoint;
        private Transform liePoint;

        private float curY;
        private float targetY;
        private float timer;


        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            btnConfirm = model.Find("BtnConfirm");
            btnConfirm.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            frontAnim = model.Find("Front").GetComponent<FrameAnimation>();
            backAnim = model.Find("Back").GetComponent<FrameAnimation>();

            liePoint = model.Find("LiePoint");
            sitPoint = model.Find("SitPoint");
            // The sit point sits 1.102 above the lie point; a lie point at y 0.5 puts it at 1.602.
            sitPoint.localPosition = new Vector3(liePoint.localPosition.x, liePoint.localPosition.y + 0.852f + DIF_Y, liePoint.localPosition.z);
            // state starts as Lie, so a saved Lie returns early and the animation frames stay as
            // the prefab set them.
            SetBedState((State)data.state);
        }

        protected override void LateUpdate()
        {
            if (isChanging)
            {
                // Multiplying by 4 makes the change last 0.25 s. At timer 0.5 the character is
                // halfway between curY and targetY, and Lerp clamps the value once timer passes 1.
                timer += Time.deltaTime*4;
                if (character != null)
                {
                    ((CharacterItem) character).transform.SetLocalY(Mathf.Lerp(curY,targetY,timer));
                }
                if (timer >= 1)
                {
                    isChanging = false;
                    if (character != null)
                    {
                        ((CharacterItem)character).SetColliderEnabled(true);
                        character = null;
                    }
                }
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            bool res=base.AttachItem(item, depthType, attachType, updatePosition);
            CheckDisplayerState();
            return res;
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            CheckDisplayerState();
        }

        private void CheckDisplayerState()
        {
            // The displayer is looked up by id and cached once found; the cast assumes that id
            // names a BodyDataItem.
            if (bodyDataDisplayer == null && !string.IsNullOrEmpty(itemData.scriptParams))
            {
                BaseItem displayerItem = Game.Main.View.Scene.Instance.GetItemById(itemData.scriptParams);
                if (displayerItem != null)
                {
                    bodyDataDisplayer = (BodyDataItem)displayerItem;
                }
            }

            if (bodyDataDisplayer != null)
            {
                if (childItems.Count > 0)
                {
                    bodyDataDisplayer.IsShowNum(true);
                }
                else
                {
                    bodyDataDisplayer.IsShowNum(false);
                }
            }
        }
        
        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // Presses during a change are ignored, so a change cannot restart halfway.
            if (isChanging) return;
            RaycastHit2D hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15, 1 << LayerConst.ITEM_CHECK_AREA);
            if (hit.collider != null && hit.collider.transform == btnConfirm)
            {
                isChanging = true;
                character = null;
                // Only the first child is moved, and only when it is a character; with nothing on
                // the bed, only the animations play.
                if (childItems.Count>0 && childItems[0].itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                {
                    character = childItems[0];
                    ((CharacterItem)character).SetColliderEnabled(false);
                }
                // The sound is picked before state flips: index 0 when leaving Sit, index 1 when
                // leaving Lie.
                PlayChangeSound();
                if (state == State.Sit)
                {
                    if (character != null)
                    {
                        ReleaseAttachItem(character);
                        // updatePosition is false, so the character is not snapped into place and
                        // LateUpdate moves it from curY to targetY.
                        AttachItem(character, DepthType.Front, AttachType.LieCenter,false);
                        curY = ((CharacterItem) character).transform.localPosition.y;
                        targetY = 0;
                    }
                    state = State.Lie;
                    frontAnim.PlayReversed();
                    backAnim.PlayReversed();
                }
                else
                {
                    if (character != null)
                    {
                        ReleaseAttachItem(character);
                        AttachItem(character, DepthType.Front, AttachType.Sit,false);
                        curY = ((CharacterItem) character).transform.localPosition.y;
                        targetY = -0.852f;
                    }
                    state = State.Sit;
                    frontAnim.Play();
                    backAnim.Play();
                }
                timer = 0;
            }
        }


        private void PlayChangeSound()
        {
            if (itemData.quicklyClickSound != null && itemData.quicklyClickSound.Length == 2)
            {
                if (state == State.Sit)
                {
                    AudioManager.Instance.PlaySound(itemData.quicklyClickSound[0]);
                }
                else
                {
                    AudioManager.Instance.PlaySound(itemData.quicklyClickSound[1]);
                }
            }
        }

        /// <summary>
        /// Left empty so no quick-click sound plays here; the bed's sounds come from
        /// PlayChangeSound.
        /// </summary>
        public override void PlayQuicklyClickSound()
        {
            
        }

        /// <summary>
        /// Used by Init to jump straight to the end frame for the saved state without animating.
        /// </summary>
        private void SetBedState(State val)
        {
            if (this.state == val) return;
            this.state = val;
            if (state == State.Lie)
            {
                frontAnim.GotoFirstFrame();
                backAnim.GotoFirstFrame();
            }
            else
            {
                frontAnim.GotoLastFrame();
                backAnim.GotoLastFrame();
            }
        }

        public override bool CanLie()
        {
            // A sitting bed cannot take a lying character, and neither pose is accepted during a
            // change.
            if (this.state == State.Sit || isChanging) return false;
            return base.CanLie();
        }

        public override bool CanSit()
        {
            if (state == State.Lie || isChanging) return false;
            return base.CanSit();
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.STATE] = (int) state;
        }
    }
}
