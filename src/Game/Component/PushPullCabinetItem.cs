/*
 * A cabinet with two sliding doors, each resting at one of two positions, Left or Right, taken
 * from the doors' starting local x. Tapping a door flips its state at once and starts a slide that
 * LateUpdate plays at 3 units per second; only one door moves at a time. UpdatePlatformState then
 * sets the cabinet collider and its platform and child colliders. When the doors cover both
 * positions the cabinet is closed; otherwise the side where both doors overlap keeps a collider
 * and the other side opens. Door states are restored from intParam1 and intParam2 and saved back
 * in PackData.
 */
using Game.Component;
using Game.Core;
using Game.Main.View;
using Game.Const;
using Game.Main.Model;
using Game.Manager;
using Game.XH;
using System;
using UnityEngine;

namespace Game.Component {

    /// <summary>
    /// 推拉柜
    /// </summary>
    public class PushPullCabinetItem : BaseItem {
        public enum Anim {
            Static,
            LeftDoorMoveLeft,
            LeftDoorMoveRight,
            RightDoorMoveLeft,
            RightDoorMoveRight,
        }

        public enum State {
            Left,
            Right,
        }

        private Transform leftDoor;
        private Transform rightDoor;
        private float leftX;
        private float rightX;
        /// <summary>
        /// The left door defaults to Left and the right door to Right, the positions both doors
        /// start in.
        /// </summary>
        private State leftDoorState;
        private State rightDoorState = State.Right;

        private Anim anim;
        private float curX;
        /// <summary>
        /// Collider shape of the closed cabinet, copied from the model's BoxCollider2D in Init.
        /// </summary>
        Vector2 closeCollOffset;
        Vector2 closeCollSize;

        public PushPullCabinetItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);

            // Read before UpdatePlatformState can replace the shape.
            var coll = model.GetComponent<BoxCollider2D> ();
            closeCollOffset = coll.offset;
            closeCollSize = coll.size;

            leftDoor = model.Find ("Front/LeftDoor");
            // The check-area layer is what the raycast in QuicklyTouch tests, so taps can find
            // each door.
            leftDoor.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            rightDoor = model.Find ("Front/RightDoor");
            rightDoor.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
            // Gives the right door a slightly different depth from the left one, so their overlap
            // has a fixed order.
            rightDoor.SetLocalZ (-0.00001f);
            leftX = leftDoor.localPosition.x;
            rightX = rightDoor.localPosition.x;

            SetLeftDoorState ((State) data.intParam1);
            SetRightDoorState ((State) data.intParam2);
            UpdatePlatformState ();

            // A door whose saved state is the other position is moved there directly, with no
            // animation.
            if (leftDoorState == State.Right) {
                leftDoor.SetLocalX (rightX);
            }

            if (rightDoorState == State.Left) {
                rightDoor.SetLocalX (leftX);
            }
        }

        /// <summary>
        /// curX starts at one end, moves 3 units per second toward the other, then snaps to it;
        /// with leftX -0.5 and rightX 0.5 a slide lasts a third of a second.
        /// </summary>
        protected override void LateUpdate () {
            if (anim == Anim.Static) {
                return;
            }

            if (anim == Anim.LeftDoorMoveRight) {
                curX += Time.deltaTime * 3;
                if (curX >= rightX) {
                    leftDoor.SetLocalX (rightX);
                    anim = Anim.Static;
                } else {
                    leftDoor.SetLocalX (curX);
                }
            } else if (anim == Anim.LeftDoorMoveLeft) {
                curX -= Time.deltaTime * 3;
                if (curX <= leftX) {
                    leftDoor.SetLocalX (leftX);
                    anim = Anim.Static;
                } else {
                    leftDoor.SetLocalX (curX);
                }
            } else if (anim == Anim.RightDoorMoveRight) {
                curX += Time.deltaTime * 3;
                if (curX >= rightX) {
                    rightDoor.SetLocalX (rightX);
                    anim = Anim.Static;
                } else {
                    rightDoor.SetLocalX (curX);
                }
            } else if (anim == Anim.RightDoorMoveLeft) {
                curX -= Time.deltaTime * 3;
                if (curX <= leftX) {
                    rightDoor.SetLocalX (leftX);
                    anim = Anim.Static;
                } else {
                    rightDoor.SetLocalX (curX);
                }
            }
        }

        private void SetLeftDoorState (State val) {
            leftDoorState = val;
        }

        private void SetRightDoorState (State val) {
            rightDoorState = val;
        }

        private void UpdatePlatformState () {
            // Without platforms nothing is changed, the collider included.
            if (platforms == null || platforms.Count < 1) {
                return;
            }
            var leftClose = true;
            var rightClose = true;

            // leftClose means some door covers the left position, and rightClose means some door
            // covers the right one.
            if (leftDoorState != State.Left && rightDoorState != State.Left) {
                leftClose = false;
            }
            if (leftDoorState != State.Right && rightDoorState != State.Right) {
                rightClose = false;
            }

            // Doors on different positions close the cabinet: the closed shape returns and
            // platform and child colliders are turned off.
            if (leftClose && rightClose != false) {
                ((BoxCollider2D) coll).offset = closeCollOffset;
                ((BoxCollider2D) coll).size = closeCollSize;
                SetPlatformColliderEnable (false);
                SetChildsColliderEnabled (false);
            } else {
                SetPlatformColliderEnable (true);
                SetChildsColliderEnabled (true);
                // Both doors share one position here, and the shape of LeftColl or RightColl
                // replaces the closed one.
                if (leftClose) {
                    var target = model.Find ("LeftColl").GetComponent<BoxCollider2D> ();
                    ((BoxCollider2D) coll).offset = target.offset;
                    ((BoxCollider2D) coll).size = target.size;
                } else if (rightClose) {
                    var target = model.Find ("RightColl").GetComponent<BoxCollider2D> ();
                    ((BoxCollider2D) coll).offset = target.offset;
                    ((BoxCollider2D) coll).size = target.size;
                }
            }
        }

        public override void QuicklyTouch (TouchEventData touchEventData) {
            base.QuicklyTouch (touchEventData);
            // Taps while a door slides are ignored, so curX serves one slide at a time.
            if (anim != Anim.Static) {
                return;
            }

            // A zero-direction ray acts as a point test at the touch position on the check-area
            // layer.
            var hit = Physics2D.Raycast (touchEventData.curPos, Vector2.zero, 15, 1 << LayerConst.ITEM_CHECK_AREA);
            if (hit.collider != null) {
                if (hit.collider.transform == leftDoor) {
                    if (leftDoorState == State.Left) {
                        anim = Anim.LeftDoorMoveRight;
                        // The state changes before the slide starts, so colliders already match
                        // the final position.
                        SetLeftDoorState (State.Right);
                        curX = leftX;
                    } else {
                        anim = Anim.LeftDoorMoveLeft;
                        SetLeftDoorState (State.Left);
                        curX = rightX;
                    }
                    UpdatePlatformState ();
                } else if (hit.collider.transform == rightDoor) {
                    if (rightDoorState == State.Left) {
                        anim = Anim.RightDoorMoveRight;
                        SetRightDoorState (State.Right);
                        curX = leftX;
                    } else {
                        anim = Anim.RightDoorMoveLeft;
                        SetRightDoorState (State.Left);
                        curX = rightX;
                    }
                    UpdatePlatformState ();
                }

                // The sound plays for any hit on the check-area layer, not only on the doors;
                // scriptParams "1" picks the second door sound.
                if (itemData.scriptParams.Equals ("1")) {
                    Singleton<AudioManager>.Instance.PlaySound (AudioConst.PUSH_PULL_DOOR_2, 0);
                } else {
                    Singleton<AudioManager>.Instance.PlaySound (AudioConst.PUSH_PULL_DOOR_1, 0);
                }
            }
        }

        public override void PackData (SimpleJSON.JSONObject obj) {
            base.PackData (obj);
            // Saved as ints and read back as States by Init.
            obj[AttributeName.INT_PARAM_1] = (int) leftDoorState;
            obj[AttributeName.INT_PARAM_2] = (int) rightDoorState;
        }

    }
}
