/*
 * Drives one arm of a character built from upper arm, forearm and clothing sprites, posing it
 * through a small state machine and swinging it each frame. Callers push motion through AddUpPower
 * and AddDownPower, which only store pending degrees in upAngle and downAngle. LateUpdate then
 * spends those amounts at a fixed angular speed on the upper arm, clamped between minUpperAngle
 * and maxUpperAngle, and otherwise eases back to normalUpperAngle. ChangeState and SetTakeItem
 * rewrite the forearm pose and those three limits, and LateUpdate stops animating while a lying
 * state is active. A non-null targetItem overrides the swing and steers the arm to a fixed angle.
 */
using Game.XH;
using UnityEngine;

namespace Game.Component.Character
{
    public class Hand : CharacterComponent
    {

        public enum Dir
        {
            Left,Right
        }

        public enum State
        {
            Default, Take, LieLeft, LieRight
        }

        private const float MOVE_SPEED = 180;
        private const float POWER_FACTOR = 20;
        private const float DECELERATION = 140;


        private const float FOLLOW_ITEM_MOVE_SPEED = 90;
        private const float FOLLOW_ITEM_ANGLE = 50;
        private const float TAKE_UPPER_ANGELE = 30;
        private const float TAKE_LOWER_ANGELE = 80;
        private const float NORMAL_UPPER_ANGLE = 30;

        public Dir dir;
        public State state = State.Default;

        public Transform takePoint;

        public int clothingId;
        public int bodyId;

        public Transform upperArm;
        private Transform upperArmClothing;

        public Transform lowerArm;
        public Transform lowerArmClothing;

        private float eachUpAngle;
        private float upAngle;//向上为正，向下为负
        private float eachDownAngle;

        /// <summary>
        /// Pending downward swing in degrees, kept as a positive amount; while it is above zero
        /// LateUpdate turns the arm down and ignores upAngle.
        /// </summary>
        private float downAngle;
        private float upperAngle;
        /// <summary>
        /// Rest angle that LateUpdate eases toward. Together with the two limits below it bounds
        /// the swing, and ChangeState and ChangeToTakeState rewrite all three.
        /// </summary>
        private float normalUpperAngle = NORMAL_UPPER_ANGLE;
        private float minUpperAngle = 10;
        private float maxUpperAngle = 84;

        public float targetDistY;
        /// <summary>
        /// While set, LateUpdate ignores the pending swings and moves the arm toward
        /// FOLLOW_ITEM_ANGLE instead.
        /// </summary>
        public BaseItem targetItem;

        public BaseItem takeItem;

        /// <summary>
        /// Looks up every part by a fixed child path under trans and uses each result at once, so
        /// the hierarchy must contain all of these paths. The small, distinct local z values
        /// separate the arm, the forearm and their clothing in depth.
        /// </summary>
        public Hand(Transform trans, Dir dir) : base(trans)
        {
            this.dir = dir;
            
            upperAngle = normalUpperAngle;

            upperArm = trans.Find("UpperArm");
            upperArm.localEulerAngles = new Vector3(0, 0, upperAngle);
            upperArm.SetLocalZ(-0.00001f);

            upperArmClothing = trans.Find("UpperArm/Clothing");
            upperArmClothing.SetLocalZ(-0.00002f);

            lowerArm = trans.Find("UpperArm/LowerArm");
            lowerArm.SetLocalZ(-0.00001f);

            lowerArmClothing = trans.Find("UpperArm/LowerArm/Clothing");
            lowerArmClothing.SetLocalZ(-0.00002f);

            takePoint = trans.Find("UpperArm/LowerArm/TakePoint");
            takePoint.localEulerAngles = new Vector3(0, 0, 110);
        }

        public void SetBody(int id, Transform upperCopy, Transform lowerCopy, Color32 color)
        {
            // bodyId starts at 0, so a first call with id 0 is skipped. The colour is applied only
            // when the body changes, so a tint-only change must go through SetColor.
            if (bodyId == id) return;

            bodyId = id;
            ChangeSprite(upperArm, upperCopy);
            ChangeSprite(lowerArm, lowerCopy);

            SetColor(color);
        }

        public void SetColor(Color32 color)
        {
            ChangeSpriteColor(upperArm, color);
            ChangeSpriteColor(lowerArm, color);
        }

        public void SetClothing(int id, Transform upperCopy, Transform lowerCopy)
        {
            if (clothingId == id) return;

            clothingId = id;
            ChangeClothing(upperArmClothing, upperCopy);
            ChangeClothing(lowerArmClothing, lowerCopy);
        }

        public void SetLowerArmClothingVisible(bool val)
        {
            lowerArmClothing.SetObjectActive(val);
        }

        public void SetBoxColliderEnabled(bool val)
        {
            if (lowerArm != null)
            {
                var boxCollider2D = lowerArm.GetComponent<BoxCollider2D>();
                if (boxCollider2D != null) boxCollider2D.enabled = val;
            }
        }

        /// <summary>
        /// Copies the sprite and its local position from the copy's SpriteRenderer onto this part's
        /// Sprite child. A null copy, or one without a SpriteRenderer, clears the sprite so the
        /// clothing shows nothing.
        /// </summary>
        private void ChangeClothing(Transform trans, Transform copy)
        {
            var sprite = trans.Find("Sprite").GetComponent<SpriteRenderer>();
            if (copy != null)
            {
                var spriteCopy = copy.GetComponent<SpriteRenderer>();
                if (spriteCopy != null)
                {
                    sprite.sprite = spriteCopy.sprite;
                    sprite.transform.localPosition = spriteCopy.transform.localPosition;
                    return;
                }
            }
            sprite.sprite = null;
        }

        public void SetTakeItem(BaseItem item)
        {
            takeItem = item;
            // Items with holdType 1 leave the arm in its default pose, and any other item puts it
            // into Take. Because takeItem is assigned first, passing null is what lets ChangeState
            // leave Take.
            if (item == null || item.itemData.holdType == 1)
            {
                ChangeState(State.Default);
            }
            else
            {
                ChangeState(State.Take);
            }
        }

        /// <summary>
        /// From Default, the new state's pose is applied directly. From any other state, leaving
        /// Take is refused while takeItem is set. A lying target is reached by resetting state to
        /// Default and recursing. Lying poses set the upper arm immediately: the arm on the side
        /// being lain toward goes to 90 with the forearm at 100, and the other arm goes to 20.
        /// </summary>
        public void ChangeState(State val)
        {
            if (state == val) return;

            if (state == State.Default)
            {
                state = val;

                if (state == State.Take)
                {
                    ChangeToTakeState();
                }
                else if (state == State.LieLeft)
                {
                    if (dir == Dir.Left)
                    {
                        SetUpperAngle(90);
                        lowerArm.localEulerAngles = new Vector3(0, 0, 100);
                        lowerArm.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        SetUpperAngle(20);
                        lowerArm.localEulerAngles = new Vector3(0, 0, 0);
                    }
                }
                else if (state == State.LieRight)
                {
                    if (dir == Dir.Left)
                    {
                        SetUpperAngle(20);
                        lowerArm.localEulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        SetUpperAngle(90);
                        lowerArm.localEulerAngles = new Vector3(0, 0, 100);
                        lowerArm.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
            else
            {
                if (state == State.Take && takeItem != null)
                {
                    return;
                }
                
                state = val;
                if (val == State.Default)
                {
                    // Returning to Default restores the forearm and the swing limits but not
                    // upperAngle, which LateUpdate then eases back, for example from a lying 90
                    // toward 30.
                    lowerArm.localEulerAngles = new Vector3(0, 0, 0);
                    lowerArm.localScale = new Vector3(1, 1, 1);
                    normalUpperAngle = NORMAL_UPPER_ANGLE;
                    minUpperAngle = 20;
                    maxUpperAngle = 84;
                }
                else if (state == State.Take)
                {
                    ChangeToTakeState();
                }
                else
                {
                    // Switching between lying states, or from Take into one, goes through the
                    // Default branch above, so the Default resets are not applied on this path.
                    state = State.Default;
                    ChangeState(val);
                }
            }
        }

        /// <summary>
        /// Mirrors the forearm on x, bends it to 80 degrees and narrows the swing to 20..60 with
        /// rest at 30. upperAngle itself is left for LateUpdate to ease toward 30.
        /// </summary>
        private void ChangeToTakeState()
        {
            lowerArm.localEulerAngles = new Vector3(0, 0, TAKE_LOWER_ANGELE);
            lowerArm.localScale = new Vector3(-1, 1, 1);
            normalUpperAngle = TAKE_UPPER_ANGELE;
            minUpperAngle = 20;
            maxUpperAngle = TAKE_UPPER_ANGELE + 30;
        }

        private void SetUpperAngle(float angle)
        {
            upperAngle = angle;
            upperArm.localEulerAngles = new Vector3(0, 0, angle);
        }

        /// <summary>
        /// Advances the arm by one frame of Time.deltaTime. Only one branch runs per call, in this
        /// priority order: following targetItem, then a pending down swing, then a pending up
        /// swing, then easing to rest.
        /// </summary>
        public void LateUpdate()
        {
            if (state != State.Default && state != State.Take) return;

            if (targetItem != null)
            {
                // Pending amounts are left untouched while following, so they resume once
                // targetItem is cleared.
                if (upperAngle == FOLLOW_ITEM_ANGLE) return;

                // Moves at 90 degrees per second and snaps onto FOLLOW_ITEM_ANGLE rather than
                // passing it.
                eachUpAngle = FOLLOW_ITEM_MOVE_SPEED * Time.deltaTime;
                if (upperAngle > FOLLOW_ITEM_ANGLE)
                {
                    upperAngle -= eachUpAngle;
                    if (upperAngle <= FOLLOW_ITEM_ANGLE)
                    {
                        upperAngle = FOLLOW_ITEM_ANGLE;
                    }
                }
                else if (upperAngle < FOLLOW_ITEM_ANGLE)
                {
                    upperAngle += eachUpAngle;
                    if (upperAngle >= FOLLOW_ITEM_ANGLE)
                    {
                        upperAngle = FOLLOW_ITEM_ANGLE;
                    }
                }
                upperArm.localEulerAngles = new Vector3(0, 0, upperAngle);
                return;
            }

            #region down
            if (downAngle > 0)
            {
                // Spends the down amount at MOVE_SPEED degrees per second, and hitting
                // minUpperAngle cancels both amounts. With downAngle 20 and deltaTime 0.02, each
                // step is 3.6 degrees, so the swing lasts six calls.
                eachDownAngle = MOVE_SPEED * Time.deltaTime;
                downAngle -= eachDownAngle;
                upperAngle -= eachDownAngle;

                if (upperAngle <= minUpperAngle)
                {
                    upperAngle = minUpperAngle;
                    upAngle = 0;
                    downAngle = 0;
                }

                upperArm.localEulerAngles = new Vector3(0, 0, upperAngle);
            }
            #endregion

            #region up
            else if (upAngle > 0)
            {
                // Reaching maxUpperAngle drops the rest of the up amount, and using the amount up
                // clears both amounts.
                eachUpAngle = MOVE_SPEED * Time.deltaTime;

                upAngle -= eachUpAngle;
                upperAngle += eachUpAngle;

                if (upperAngle >= maxUpperAngle)
                {
                    upperAngle = maxUpperAngle;
                    upAngle = 0;
                }
                else if (upAngle <= 0)
                {
                    upAngle = 0;
                    downAngle = 0;
                }

                upperArm.localEulerAngles = new Vector3(0, 0, upperAngle);
            }
            #endregion

            #region normal
            else if (upperAngle != normalUpperAngle)
            {
                // Eases with a Lerp factor of deltaTime*3 and snaps once within 0.3 degrees. Going
                // from 60 toward 30 at deltaTime 0.02, the first step gives 58.2.
                if (Mathf.Abs(upperAngle - normalUpperAngle) < 0.3f)
                {
                    upperAngle = normalUpperAngle;
                }
                else
                {
                    upperAngle = Mathf.Lerp(upperAngle, normalUpperAngle, Time.deltaTime * 3);
                }
                upperArm.localEulerAngles = new Vector3(0, 0, upperAngle);
            }
            #endregion
        }

        /// <summary>
        /// An up push first cancels a pending down swing using the raw val. Only when that leaves
        /// nothing does it add val scaled by POWER_FACTOR to upAngle. With downAngle 10 and val 15,
        /// downAngle goes to -5, is reset to 0, and upAngle grows by 300.
        /// </summary>
        public void AddUpPower(float val)
        {
            if (downAngle > 0)
            {
                downAngle -= val;
            }

            if (downAngle <= 0)
            {
                downAngle = 0;
                upAngle += val * POWER_FACTOR;
            }
        }

        /// <summary>
        /// A down push discards any pending up swing outright and adds val * POWER_FACTOR to the
        /// down amount, which LateUpdate serves before any up swing.
        /// </summary>
        public void AddDownPower(float val)
        {
            upAngle = 0;
            downAngle += val * POWER_FACTOR;
        }
    }
}
