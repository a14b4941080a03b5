/*
 * Drives an elevator whose doors either slide as two transforms or play a frame animation, chosen
 * in Init by whether an "Anim" child exists. Open and close requests (OCDoor, OpenDoor, CloseDoor)
 * flip the saved state at once and start an anim mode, which LateUpdate advances each frame until
 * it returns to Static. While the mode isn't Static, every door request and floor-button touch is
 * ignored. Closing disables the platform and child colliders and passes the new state to the
 * scene's elevator button item. Picking a numbered floor button on release closes the doors and,
 * after a fixed delay, fires a scene-change event carrying that number.
 */
using System;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using SimpleJSON;
using UnityEngine;
using Game.XH;
using System.Collections.Generic;
using BasicScript.Component;

namespace Game.Component {
    public class ElevatorItem : BaseItem {
        public enum DoorType {
            Normal,
            Animation
        }

        /// <summary>
        /// Default only; Init overwrites it based on whether an "Anim" child exists.
        /// </summary>
        private DoorType doorType = DoorType.Animation;

        public enum Anim {
            Static,
            Close,
            Open,
            CloseAndChangeScene
        }

        /// <summary>
        /// Current animation mode; Static means idle, and LateUpdate keeps stepping the doors or
        /// watching the frame animation until it is set back to Static.
        /// </summary>
        public Anim anim;
        public enum State {
            Open,
            Close
        }
        /// <summary>
        /// Logical door state, which changes as soon as a door request starts rather than when the
        /// animation ends; it is what PackData saves and Init restores.
        /// </summary>
        private State state;

        /// <summary>
        /// Local x of each sliding door when open (the left door uses the negative value); closeX
        /// is the closed position, and LateUpdate lerps between the two.
        /// </summary>
        private float openX = 2.8f;
        private float closeX = 1.02f;

        /// <summary>
        /// Floor number parsed from the name of the last touched button; zero or below means no
        /// scene-change event is fired.
        /// </summary>
        public int changeSceneId;
        private Transform leftDoor;
        private Transform rightDoor;
        private Transform btnsTrans;
        /// <summary>
        /// Seconds into the current sliding or change-scene animation, used directly as the lerp
        /// factor, which Mathf.Lerp clamps at 1.
        /// </summary>
        private float animTimer;

        private ElevatorButtonItem btnItem;
        private List<Transform> btns = new List<Transform>();

        private FrameAnimation frameAnim;

        public override void Init(ItemArchiveData data) {
            base.Init(data);
            // Keeps child node data out of the save; PackData also clears the four node lists.
            saveChildNodesData = false;
            
            var mask = model.Find("Mask");
            // Shifts the mask a tiny step along local z so it doesn't sit at exactly the same
            // depth as the rest of the model.
            mask.SetLocalZ(-0.00001f);

            var frame = model.Find("Anim");
            // Without an "Anim" child the elevator uses two sliding door transforms; otherwise
            // leftDoor and rightDoor stay null, which LateUpdate relies on to skip the slide.
            if(frame == null) {
                doorType = DoorType.Normal;
                leftDoor = model.Find("LeftDoor");
                rightDoor = model.Find("RightDoor");
            } else {
                doorType = DoorType.Animation;
                frameAnim = frame.GetComponent<FrameAnimation>();
            }

            btnsTrans = model.Find("Btns");
            int count = btnsTrans.childCount;
            for(int i = 0; i < count; i++)
            {
                Transform tr = btnsTrans.GetChild(i);
                // Putting each button on the check-area layer is what lets the layer-masked
                // raycasts in the touch handlers find them.
                tr.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
                btns.Add(tr);
            }

            // Restores the saved int as the enum, in declaration order: 0 is Open, 1 is Close.
            state = (State)archiveData.state;
        }

        public override void ResetState()
        {
            base.ResetState();
            // A closed elevator shows its closed frame or door positions, disables the colliders
            // of the platform and carried items, and syncs the button item; open sliding doors are
            // left where their transforms already are.
            if(state == State.Close) {
                if(doorType == DoorType.Animation) {
                    frameAnim.GotoFirstFrame();
                } else {
                    leftDoor.SetLocalX(-closeX);
                    rightDoor.SetLocalX(closeX);
                }

                SetPlatformColliderEnable(false);
                SetChildsColliderEnabled(false);
                
                SetBtnState(ElevatorButtonItem.State.Close);
                
            } else {
                if(doorType == DoorType.Animation) {
                    frameAnim.GotoLastFrame();
                }
            }
        }
        
        
        /// <summary>
        /// Looks up the scene's elevator button item on first use and caches it; if none exists
        /// nothing happens, and the lookup is retried on the next call.
        /// </summary>
        public void SetBtnState(ElevatorButtonItem.State val){
            if(btnItem == null) {
                var refElevatorBtnItem = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.ELEVATOR_BUTTON);
                if(refElevatorBtnItem != null) {
                    btnItem = (ElevatorButtonItem)refElevatorBtnItem;
                }
            }
            if(btnItem != null) {
                btnItem.SetState(val);
            }
        }

        /// <summary>
        /// Jumps straight to the end pose without animation or sound, and returns early when the
        /// state already matches; unlike CloseDoor and OpenDoor it leaves colliders unchanged.
        /// </summary>
        public void SetState(State val)
        {
            if(state == val) {
                return;
            }
            state = val;
            if(state == State.Close)
            {
                if(doorType == DoorType.Animation) {
                    frameAnim.GotoFirstFrame();
                } else {
                    leftDoor.SetLocalX(-closeX);
                    rightDoor.SetLocalX(closeX);
                }
                
                SetBtnState(ElevatorButtonItem.State.Close);
            }
            else 
            {
                if(doorType == DoorType.Animation) {
                    frameAnim.GotoLastFrame();
                } else {
                    leftDoor.SetLocalX(-openX);
                    rightDoor.SetLocalX(openX);
                }
                
                SetBtnState(ElevatorButtonItem.State.Open);
            }
        }

        /// <summary>
        /// Shows "Selected" on the button whose name equals id and "Normal" on all the others;
        /// TouchUp passes -1 to clear the highlight.
        /// </summary>
        private void SetSelectBtn(int id) {
            for(int i = 0; i < btns.Count; i++) {
                if(btns[i].name.Equals(id.ToString())) {
                    btns[i].Find("Normal").SetObjectActive(false);
                    btns[i].Find("Selected").SetObjectActive(true);
                } else {
                    btns[i].Find("Normal").SetObjectActive(true);
                    btns[i].Find("Selected").SetObjectActive(false);
                }
            }
        }

        /// <summary>
        /// Ignores the caller's map id, so items carried by the elevator always get the elevator's
        /// map id.
        /// </summary>
        protected override void SetChildItemLayer(BaseItem item, int layer, int mapId) {
            base.SetChildItemLayer(item, layer, GameConst.MAP_ELEVATOR);
        }

        protected override void LateUpdate()
        {
            if(anim == Anim.Static) {
                return;
            }
            // Both closing modes advance the timer; sliding doors reach the closed position at 1
            // second because Lerp clamps t.
            if(anim == Anim.Close || anim == Anim.CloseAndChangeScene) {
                animTimer+=Time.deltaTime;
                if(leftDoor != null && rightDoor != null) {
                    leftDoor.SetLocalX(Mathf.Lerp(-openX, -closeX, animTimer));
                    rightDoor.SetLocalX(Mathf.Lerp(openX, closeX, animTimer));
                }
                // A plain close ends when the frame animation stops, or after 1 second for sliding
                // doors.
                if(anim == Anim.Close) {
                    if(doorType == DoorType.Animation) {
                        if(!frameAnim.isPlaying) {
                            anim = Anim.Static;
                        }
                    } else {
                        if(animTimer >= 1) {
                            animTimer = 0;
                            anim = Anim.Static;
                        }
                    }
                } else {
                    // The change-scene close waits a fixed 1.6 seconds for both door types. For
                    // example, sliding doors are shut at 1.0 s and the event fires 0.6 s later,
                    // after which the timer resets.
                    if(animTimer >= 1.6f) {
                        animTimer = 0;
                        if(anim == Anim.CloseAndChangeScene) {
                            if(changeSceneId > 0) {
                                GlobalEventSystem.Fire(new BaseEvent("game.change_scene_by_elevator", changeSceneId));
                            }
                        }
                        anim = Anim.Static;
                    }
                }
                return;
            }
            // Opening mirrors closing: sliding doors lerp from closed to open over one second, and
            // frame animations finish when they stop playing.
            if(anim == Anim.Open) {
                animTimer+=Time.deltaTime;
                if(leftDoor != null && rightDoor != null) {
                    leftDoor.SetLocalX(Mathf.Lerp(-closeX, -openX, animTimer));
                    rightDoor.SetLocalX(Mathf.Lerp(closeX, openX, animTimer));
                }
                if(doorType == DoorType.Animation) {
                    if(!frameAnim.isPlaying) {
                        anim = Anim.Static;
                    }
                } else {
                    if(animTimer >= 1) {
                        animTimer = 0;
                        anim = Anim.Static;
                    }
                }
                return;
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition = true)
        {
            var result = base.AttachItem(item, depthType, attachType, updatePosition);
            // Items attached while closed get their colliders disabled, matching what closing does
            // to existing children.
            if(result && state == State.Close)
            {
                item.SetAllCollidersEnabled(false);
            }
            return result;
        }

        /// <summary>
        /// Toggles the doors and is ignored mid-animation; with needAudio a button click plays
        /// before the door sound.
        /// </summary>
        public void OCDoor(bool needAudio = false) {
            if(anim != Anim.Static) {
                return;
            }
            if(needAudio) {
                Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
            }
            if(state == State.Open) {
                CloseDoor();
            } else if(state == State.Close) {
                OpenDoor();
            }
        }

        public void CloseDoor() {
            if(anim != Anim.Static) {
                return;
            }
            // Only an open elevator can close; state and colliders switch before the animation
            // plays, so the elevator counts as closed immediately.
            if(state == State.Open) {
                if(doorType == DoorType.Normal) {
                    // Sliding doors restart the timer and let LateUpdate move them; the
                    // frame-animated door plays in reverse instead.
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.ELEVATOR_DOOR);
                    animTimer = 0;
                } else {
                    frameAnim.PlayReversed();
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.ELEVATOR_DOOR_CLOSE);
                }
                anim = Anim.Close;
                
                state = State.Close;
                
                SetPlatformColliderEnable(false);
                SetChildsColliderEnabled(false);
                
                SetBtnState(ElevatorButtonItem.State.Close);
            }
        }

        public void OpenDoor() {
            if(anim != Anim.Static) {
                return;
            }
            // Platform and child colliders are re-enabled as soon as the opening starts, not when
            // it ends.
            if(state == State.Close) {
                if(doorType == DoorType.Normal) {
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.ELEVATOR_DOOR);
                    animTimer = 0f;
                } else {
                    frameAnim.Play();
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.ELEVATOR_DOOR_OPEN);
                }
                anim = Anim.Open;

                state = State.Open;
                
                SetPlatformColliderEnable(true);
                SetChildsColliderEnabled(true);
                
                SetBtnState(ElevatorButtonItem.State.Open);
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // Floor buttons react only when the elevator is idle and open.
            if(anim != Anim.Static || state == State.Close) {
                return;
            }
            // A raycast with zero direction tests just the touch point, masked to the check-area
            // layer where Init placed the buttons.
            var hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if(hit.collider != null)
            {
                if(hit.collider.transform.parent == btnsTrans) {
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
                    
                    // Button names must be integers, since Int32.Parse throws on anything else.
                    changeSceneId = Int32.Parse(hit.collider.transform.name);
                    SetSelectBtn(changeSceneId);
                }
            }
        }

        public override void TouchUpOnSameItem(TouchEventData touchEventData)
        {
            base.TouchUpOnSameItem(touchEventData);
            if(anim != Anim.Static || state == State.Close) {
                return;
            }
            var hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
            if(hit.collider != null)
            {
                if(hit.collider.transform.parent == btnsTrans) {
                    
                    changeSceneId = Int32.Parse(hit.collider.transform.name);
                    SetSelectBtn(changeSceneId);
                    
                    // Blocks UI and scene input before the doors start closing toward the scene
                    // change.
                    GlobalEventSystem.Fire(new BaseEvent("game.can_touch_ui", false));
                    GlobalEventSystem.Fire(new BaseEvent("game.can_touch_scene", false));
                    
                    if(state == State.Close) {
                        anim = Anim.CloseAndChangeScene;
                        animTimer = 2;
                    } else {
                        // Resetting the timer to 0 gives the full 1.6-second wait in LateUpdate.
                        // For frame doors, the close sound plays only when the animation isn't
                        // already at frame 0, the closed frame.
                        anim = Anim.CloseAndChangeScene;
                        animTimer = 0;
                        if(doorType == DoorType.Animation) {
                            if(frameAnim.curFrame != 0) {
                                Singleton<AudioManager>.Instance.PlaySound(AudioConst.ELEVATOR_DOOR_CLOSE);
                            }
                            frameAnim.PlayReversed();
                        } else {
                            Singleton<AudioManager>.Instance.PlaySound(AudioConst.ELEVATOR_DOOR);
                        }
                    }
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            // The highlight is cleared only when idle, so the chosen floor stays lit while the
            // change-scene close runs.
            if(anim == Anim.Static) {
                SetSelectBtn(-1);
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Saves the state as its int value and clears the four node lists; Init reads the
            // state back.
            obj[AttributeName.STATE] = (int)state;
            obj[AttributeName.FRONT_NODES] = null;
            obj[AttributeName.AHEAD_NODES] = null;
            obj[AttributeName.BEHIND_NODES] = null;
            obj[AttributeName.BACK_NODES] = null;
        }
    }
}
