/*
 * Car container with numbered destination buttons and two tyres. Init hides the button for the
 * current map and packs the rest into the first three slots. A quick tap on a button asks the
 * scene's estate car item to start moving to that number, and a touch-down highlights the button
 * until release. While driving, the car item spins this container's tyres through IsMove and
 * switches its colliders through SetState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using SimpleJSON;
using Game.XH;
using BasicScript.Component;

namespace Game.Component {
    public class EstateCarContainerItem : BaseItem {
        public enum State {
            Open = 0,
            Close = 1,
        }

        private float animTimer;
        private float tempVal;
        private State state;
        private EstateCarItem estateCar;
        private Transform leftTyre;
        private Transform rightTyre;
        /// <summary>
        /// Set by the car while it drives; LateUpdate spins the tyres only while it is true.
        /// </summary>
        private bool isMove;
        /// <summary>
        /// Counts down during movement and is never reset, so the tyres resume from the angle where
        /// they stopped.
        /// </summary>
        private float moveTimer;
        private Transform btns;

        public override void Init(ItemArchiveData data) {
            base.Init(data);
            leftTyre = model.Find("LeftTyre");
            rightTyre = model.Find("RightTyre");
            btns = model.Find("Btns");

            int mapId = Singleton<Scene>.Instance.GetMapId();
            int btnTransCount = btns.childCount;
            List<Vector3> btnPos = new List<Vector3>();
            // Records the positions of the first three buttons as layout slots.
            for(int i = 0; i < btnTransCount; i++) {
                Transform tr = btns.GetChild(i);
                tr.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
                if(i < 3) {
                    btnPos.Add(tr.localPosition);
                }
            }

            // Example: children "1", "2", "3" on map 2 with slots p0, p1, p2. "1" moves to p0, "2"
            // is hidden, and "3" moves to p1; buttons past the third visible one keep their own
            // positions.
            for(int i = 0; i < btnTransCount; i++) {
                Transform tr = btns.GetChild(i);
                if(tr.name.Equals(mapId.ToString())) {
                    tr.gameObject.SetActive(false);
                } else {
                    if(btnPos.Count > 0) {
                        tr.SetLocalPosition(btnPos[0]);
                        btnPos.RemoveAt(0);
                    }
                }
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if(isMove) {
                moveTimer -= Time.deltaTime;
                // Both tyres turn at 180 degrees per second, in the direction given by the falling
                // timer.
                leftTyre.SetLocalRotationZ(moveTimer * 180);
                rightTyre.SetLocalRotationZ(moveTimer * 180);
            }
        }

        /// <summary>
        /// Looks up and caches the scene's estate car on first success; returns null while none
        /// exists.
        /// </summary>
        private EstateCarItem GetEstateCarItem(){
            if(estateCar == null) {
                var refEsCarItem = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.ESTATE_CAR);
                if(refEsCarItem != null) {
                    estateCar = (EstateCarItem)refEsCarItem;
                }
            }
            return estateCar;
        }

        public void IsMove(bool val)
        {
            isMove = val;
        }
        
        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            var hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if(hit.collider != null)
            {
                if(hit.collider.transform.parent == btns) {
                    SetSelectBtn(Int32.Parse(hit.collider.transform.name));
                }
            }
        }

        /// <summary>
        /// Only a quick tap launches the car; touch-down just highlights, so a long press or drag
        /// doesn't start a trip.
        /// </summary>
        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            var hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if(hit.collider != null)
            {
                if(hit.collider.transform.parent == btns) {
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
                    var refEsCarItem = GetEstateCarItem();
                    if(refEsCarItem != null) {
                        refEsCarItem.StartMove(Int32.Parse(hit.collider.transform.name));
                    }
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            SetSelectBtn(-1);
        }

        /// <summary>
        /// Shows only the "Selected" child of the matching button; TouchUp passes -1 to hide every
        /// highlight.
        /// </summary>
        private void SetSelectBtn(int id) {
            int btnTransCount = btns.childCount;
            for(int i = 0; i < btnTransCount; i++) {
                Transform tr = btns.GetChild(i);
                if(tr.name.Equals(id.ToString())) {
                    tr.Find("Selected").SetObjectActive(true);
                } else {
                    tr.Find("Selected").SetObjectActive(false);
                }
            }
        }

        /// <summary>
        /// There is no early return, so each call reapplies the collider state; the car calls this
        /// to close at the start of a drive and to open when it stops.
        /// </summary>
        public void SetState(State val)
        {
            state = val;
            if(state == State.Close)
            {
                SetPlatformColliderEnable(false);
                SetChildsColliderEnabled(false);
            }
            else 
            {
                SetPlatformColliderEnable(true);
                SetChildsColliderEnabled(true);
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition = true)
        {
            var result = base.AttachItem(item, depthType, attachType, updatePosition);
            // Items attached while closed lose their colliders, like existing children do on
            // close.
            if(result && state == State.Close)
            {
                item.SetAllCollidersEnabled(false);
            }
            return result;
        }
        /// <summary>
        /// Moves the collider's x offset and keeps its y; nothing happens without a collider.
        /// </summary>
        private void SetCollOffsetX(float x)
        {
            if(coll != null)
            {
                coll.offset = new Vector2(x, coll.offset.y);
            }
        }
    }
}
