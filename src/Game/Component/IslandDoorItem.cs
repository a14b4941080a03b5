/*
 * A two-part door in front of an island, whose top half holds a fire that the player toggles by
 * tapping it. OpenDoor sets the Open state and starts a slide in LateUpdate that moves both halves
 * apart over about four seconds, then turns off the door's collider. Every state change is passed
 * to the scene's IslandItem so the island's colliders match. ResetState restores the saved door
 * and fire states and snaps the halves into place without animating.
 */
using UnityEngine;
using Game.Core;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using SimpleJSON;

namespace Game.Component
{
    public class IslandDoorItem : BaseItem
    {
        /// <summary>
        /// Local Y of each half when closed and fully open; the slide interpolates between these
        /// values.
        /// </summary>
        private float TOP_CLOSE_Y = 2.13f;
        private float TOP_OPEN_Y = 6.47f;
        private float BOTTOM_CLOSE_Y = -2.09f;
        private float BOTTOM_OPEN_Y = -6.4f;

        /// <summary>
        /// Tracks the running slide separately from state, which becomes Open as soon as the slide
        /// starts.
        /// </summary>
        private Anim anim;
        private State state;
        private FireState fireState;
        private float animTimer;
        private IslandItem island;
        private Transform topDoor;
        private Transform bottomDoor;

        public IslandDoorItem() : base()
        { 

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.topDoor = this.model.Find("TopDoor");
            // Gives the top half its own layer, so the raycast in QuicklyTouch can tell a tap on
            // it from a tap elsewhere.
            this.topDoor.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            this.bottomDoor = this.model.Find("BottomDoor");
        }

        public override void ResetState()
        {
            base.ResetState();
            // update true snaps the halves and collider to match the saved state.
            this.SetState((State)(this.archiveData.state), true);
            this.SetFireState((FireState)(this.archiveData.intParam1));
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // A zero-direction raycast hits only colliders under the touch point, limited to the
            // check-area layer.
            RaycastHit2D hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if (hit.collider != null && hit.collider.transform == this.topDoor)
            {
                if (this.fireState == FireState.Open)
                {
                    this.SetFireState(FireState.Close);
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.CANDLE_CLOSE, 0);
                }
                else
                {
                    this.SetFireState(FireState.Open);
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (anim == Anim.Open)
            {
                // Divided by 4, so the slide lasts about four seconds; at 60 fps each frame adds
                // about 0.0042.
                animTimer += Time.deltaTime/4;          
                XHTransform.SetLocalY(topDoor, Mathf.Lerp(TOP_CLOSE_Y, TOP_OPEN_Y, animTimer));
                XHTransform.SetLocalY(bottomDoor, Mathf.Lerp(BOTTOM_CLOSE_Y, BOTTOM_OPEN_Y, animTimer));
                // Mathf.Lerp clamps its factor, so overshooting 1 leaves the halves exactly at
                // their open positions.
                if (animTimer >= 1)
                {
                    anim = Anim.None;
                    // The door's own box collider is turned off only after the slide finishes.
                    this.model.GetComponent<BoxCollider2D>().enabled = false;
                    this.StopDragSound();
                }
            }
        }

        public void OpenDoor()
        {
            // Ignored when the door is already open or a slide is running, so repeated calls do
            // not restart it.
            if (state == State.Close && this.anim== Anim.None)
            {
                this.SetState(State.Open, false);
                anim = Anim.Open;
                animTimer = 0;
                this.PlayDragSound();
            }           
        }

        private void SetFireState(FireState val)
        {
            this.fireState = val;
            // Once the door is open the fire object is left as it is, but the fire state is still
            // stored and saved.
            if (this.state == State.Open)
            {
                return;
            }
            if (this.fireState == FireState.Open)
            {
                XHTransform.SetObjectActive(this.topDoor.Find("Fire"),true);
            }
            else
            {
                XHTransform.SetObjectActive(this.topDoor.Find("Fire"), false);
            }
        }

        private void SetState(State val,bool update)
        {
            this.state = val;
            // The island is found by script type on first need and cached; if none exists, the
            // door works without it.
            if (island == null)
            {
                BaseItem item = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.ISLAND);
                this.island = (IslandItem)item;
            }
            if (this.island != null)
            {
                this.island.SetIslandOpen(state == State.Open);
            }

            // With update false the halves stay put, because OpenDoor animates them instead.
            if (update)
            {
                if (state == State.Open)
                {
                    XHTransform.SetLocalY(topDoor, TOP_OPEN_Y);
                    XHTransform.SetLocalY(bottomDoor, BOTTOM_OPEN_Y);
                    this.model.GetComponent<BoxCollider2D>().enabled = false;
                }
                else
                {
                    XHTransform.SetLocalY(topDoor, TOP_CLOSE_Y);
                    XHTransform.SetLocalY(bottomDoor, BOTTOM_CLOSE_Y);
                    this.model.GetComponent<BoxCollider2D>().enabled = true;
                }
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.STATE] = (int)state;
            obj[AttributeName.INT_PARAM_1] = (int)this.fireState;
        }

        public enum State
        {
            Close,
            Open
        }

        public enum Anim
        {
            None,
            Open
        }

        /// <summary>
        /// Open is the first value, so a saved int param of 0 restores a lit fire.
        /// </summary>
        public enum FireState
        {
            Open,
            Close
        }
    }
}
