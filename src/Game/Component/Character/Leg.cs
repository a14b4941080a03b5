/*
 * Drives one leg of a character built from upper leg, lower leg, clothing and shoe sprites, with a
 * fixed pose per state and a per-frame swing in Default. AddUpPower and AddDownPower store pending
 * degrees, and LateUpdate spends them on the upper leg at a fixed speed between -30 and 30
 * degrees, easing back to 0 when idle. Both calls are ignored outside Default. AddTargetItem and
 * RemoveTargetItem maintain targetList and move the leg into and out of the seated ReadyToSit
 * pose, while ChangeState applies sitting and lying poses directly.
 */
using System.Collections.Generic;
using Game.XH;
using UnityEngine;

namespace Game.Component.Character
{
    public class Leg : CharacterComponent
    {
        public enum Dir
        {
            Left,
            Right
        }

        public enum State
        {
            Default,
            ReadyToSit,//要坐下时的状态
            Sit,//坐下
            LieLeft,
            LieRight
        }

        private const float POWER_FACTOR = 20;
        private const float MOVE_SPEED = 240;
        private const float DECELERATION = 20;
        private const float LIE_LEFT_UPPER_ANGLE = 20;
        private const float LIE_LEFT_LOWER_ANGLE = 30;

        public Dir dir;
        public State state = State.Default;

        public bool isHideShoes;
        public int clothingId;
        public int shoesId;
        public int bodyId;

        private Transform upperLeg;
        private Transform upperLegClothing;
        public Transform lowerLeg;
        public Transform lowerLegClothing;
        public Transform shoes;
        public Transform attachPoint;

        private float eachUpAngle;
        private float upAngle;//向上为正，向下为负
        private float eachDownAngle;
        /// <summary>
        /// Pending downward swing in degrees, kept positive; in LateUpdate it takes priority over
        /// upAngle.
        /// </summary>
        private float downAngle;
        private float upperAngle;

        private float minUpperAngle = -30;
        private float maxUpperAngle = 30;
        private float normalUpperAngle = 0;
        /// <summary>
        /// Items registered through AddTargetItem. A non-empty list holds the leg in ReadyToSit
        /// unless it is already sitting.
        /// </summary>
        public List<BaseItem> targetList = new List<BaseItem>();

        /// <summary>
        /// Every child path must exist under trans, because each lookup is used at once.
        /// attachPoint is searched for under the lower leg rather than by a path from trans.
        /// </summary>
        public Leg(Transform trans, Dir dir) : base(trans)
        {
            this.dir = dir;

            upperAngle = normalUpperAngle;

            upperLeg = trans.Find("UpperLeg");
            upperLeg.SetLocalZ(-0.00008f);

            upperLegClothing = trans.Find("UpperLeg/Clothing");
            upperLegClothing.SetLocalZ(-0.00001f);

            lowerLeg = trans.Find("UpperLeg/LowerLeg");
            lowerLeg.SetLocalZ(0.00003f);

            lowerLegClothing = trans.Find("UpperLeg/LowerLeg/Clothing");
            lowerLegClothing.SetLocalZ(-0.00002f);

            attachPoint = lowerLeg.Find("AttachPoint");
            
            shoes = trans.Find("UpperLeg/LowerLeg/Shoe");
            shoes.SetLocalZ(-0.00001f);
        }

        public void SetBody(int id, Transform upperCopy, Transform lowerCopy, Color32 color)
        {
            // Skipped when id matches, which includes a first call with 0. The colour is reapplied
            // only when the body changes.
            if (bodyId == id) return;

            bodyId = id;
            ChangeSprite(upperLeg, upperCopy);
            ChangeSprite(lowerLeg, lowerCopy);

            SetColor(color);
        }

        public void SetColor(Color32 color)
        {
            ChangeSpriteColor(upperLeg, color);
            ChangeSpriteColor(lowerLeg, color);
        }

        public void SetBoxColliderEnabled(bool val)
        {
            var boxCollider2D = transform.GetComponent<BoxCollider2D>();
            if (boxCollider2D != null) boxCollider2D.enabled = val;
        }

        public void SetLowerLegClothingVisible(bool val)
        {
            lowerLegClothing.SetObjectActive(val);
        }

        public void SetShoesVisible(bool val)
        {
            shoes.SetObjectActive(val);
        }

        /// <summary>
        /// Toggles only the shoes' Sprite child, inverted from val, whereas SetShoesVisible toggles
        /// the whole shoe object. A repeated call with the same value does nothing.
        /// </summary>
        public void IsHideShoes(bool val)
        {
            if (isHideShoes == val) return;
            isHideShoes = val;
            shoes.Find("Sprite").SetObjectActive(!isHideShoes);
            shoes.Find("Sprite").SetObjectActive(!isHideShoes);
        }

        public void SetClothing(int id, Transform upperCopy, Transform lowerCopy)
        {
            if (clothingId == id) return;

            clothingId = id;
            // Clothing and shoes go through the inherited ChangeSprite, the same call used for the
            // body sprites, unlike Hand's own ChangeClothing.
            ChangeSprite(upperLegClothing, upperCopy);
            ChangeSprite(lowerLegClothing, lowerCopy);
        }

        public void SetShoes(int id, Transform copy)
        {
            if (shoesId == id) return;

            shoesId = id;
            ChangeSprite(shoes, copy);
        }

        /// <summary>
        /// Duplicates are ignored. Any state other than Sit, including the lying states, switches
        /// to ReadyToSit, since the list is never empty after the add.
        /// </summary>
        public void AddTargetItem(BaseItem item)
        {
            if (!targetList.Contains(item))
            {
                targetList.Add(item);
            }

            if (targetList.Count > 0 && state != State.Sit)
            {
                ChangeState(State.ReadyToSit);
            }
        }

        /// <summary>
        /// Leaves ReadyToSit for Default only when the last item is gone. Sit and the lying states
        /// are kept even when the list empties.
        /// </summary>
        public void RemoveTargetItem(BaseItem item)
        {
            targetList.Remove(item);

            if (targetList.Count <= 0 && state == State.ReadyToSit)
            {
                ChangeState(State.Default);
            }
        }

        /// <summary>
        /// Applies a fixed pose per state. ReadyToSit and Sit share one pose, with the upper leg at
        /// 30 and the lower leg at -20. In the lying states, the leg on the side being lain toward
        /// gets upper 20 and lower -30, and the other gets upper -20, lower 30 and a lower leg
        /// mirrored on x.
        /// </summary>
        public void ChangeState(State val)
        {
            if (state == val) return;
            state = val;
            if (state == State.Default)
            {
                // Only upAngle is cleared; downAngle and upperAngle keep their values, so the next
                // LateUpdate continues from the stored angle rather than from the zero rotation
                // set here.
                upAngle = 0;
                upperLeg.localEulerAngles = new Vector3(0, 0, 0);
                lowerLeg.localEulerAngles = new Vector3(0, 0, 0);
                lowerLeg.localScale = new Vector3(1, 1, 1);

            }
            else if (state == State.ReadyToSit || state == State.Sit)
            {
                upperLeg.localEulerAngles = new Vector3(0, 0, LIE_LEFT_LOWER_ANGLE);
                lowerLeg.localEulerAngles = new Vector3(0, 0, -20);
                lowerLeg.localScale = new Vector3(1, 1, 1);
            }
            else if (state == State.LieLeft)
            {
                if (dir == Dir.Left)
                {
                    upperLeg.localEulerAngles = new Vector3(0, 0, LIE_LEFT_UPPER_ANGLE);
                    lowerLeg.localEulerAngles = new Vector3(0, 0, -30);

                }
                else
                {
                    upperLeg.localEulerAngles = new Vector3(0, 0, -LIE_LEFT_UPPER_ANGLE);
                    lowerLeg.localEulerAngles = new Vector3(0, 0, LIE_LEFT_LOWER_ANGLE);
                    lowerLeg.localScale = new Vector3(-1, 1, 1);
                }
            }
            else if (state == State.LieRight)
            {
                if (dir == Dir.Left)
                {
                    upperLeg.localEulerAngles = new Vector3(0, 0, -LIE_LEFT_UPPER_ANGLE);
                    lowerLeg.localEulerAngles = new Vector3(0, 0, LIE_LEFT_LOWER_ANGLE);
                    lowerLeg.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    upperLeg.localEulerAngles = new Vector3(0, 0, LIE_LEFT_UPPER_ANGLE);
                    lowerLeg.localEulerAngles = new Vector3(0, 0, -30);
                }
            }
        }

        /// <summary>
        /// Swings only in Default, running one branch per call: down, then up, then easing. Each
        /// step is MOVE_SPEED * Time.deltaTime, which is 4.8 degrees at deltaTime 0.02.
        /// </summary>
        public void LateUpdate()
        {
            if (state != State.Default) return;

            #region down
            if (downAngle > 0)
            {
                eachDownAngle = MOVE_SPEED * Time.deltaTime;
                downAngle -= eachDownAngle;
                upperAngle -= eachDownAngle;

                // Reaching minUpperAngle cancels both pending amounts.
                if (upperAngle <= minUpperAngle)
                {
                    upperAngle = minUpperAngle;
                    upAngle = 0;
                    downAngle = 0;
                }

                upperLeg.localEulerAngles = new Vector3(0, 0, upperAngle);
            }
            #endregion

            #region up
            else if (upAngle > 0)
            {
                eachUpAngle = MOVE_SPEED * Time.deltaTime;

                // The up step is capped at the remaining amount, so the leg rises by exactly the
                // stored amount unless maxUpperAngle stops it first. With upAngle 10, the steps
                // are 4.8, 4.8 and 0.4.
                if (eachUpAngle > upAngle)
                {
                    eachUpAngle = upAngle;
                    upAngle = 0;
                }
                else
                {
                    upAngle -= eachUpAngle;
                }

                upperAngle += eachUpAngle;
                if (upperAngle >= maxUpperAngle)
                {
                    upperAngle = maxUpperAngle;
                    upAngle = 0;
                }
                else if (upAngle <= 0)
                {
                    upAngle = 0;
                }
                upperLeg.localEulerAngles = new Vector3(0, 0, upperAngle);
            }
            #endregion

            #region normal
            else if (upperAngle != normalUpperAngle)
            {
                // Eases toward 0 with a Lerp factor of deltaTime*5, faster than the arm, and snaps
                // once within 0.3 degrees.
                if (Mathf.Abs(upperAngle - normalUpperAngle) < 0.3f)
                {
                    upperAngle = normalUpperAngle;
                }
                else
                {
                    upperAngle = Mathf.Lerp(upperAngle, normalUpperAngle, Time.deltaTime * 5);
                }
                upperLeg.localEulerAngles = new Vector3(0, 0, upperAngle);
            }
            #endregion
        }

        /// <summary>
        /// Switches the root Collider2D between trigger and solid; nothing happens if the root has
        /// none.
        /// </summary>
        public void SetTrigerEnabled(bool val)
        {
            var collider2D = transform.GetComponent<Collider2D>();
            if (collider2D != null) collider2D.isTrigger = val;
        }

        /// <summary>
        /// An up push discards any pending down swing completely, whereas Hand first wears the down
        /// amount off. A val of 0.5 adds 10 degrees.
        /// </summary>
        public void AddUpPower(float val)
        {
            if (state != State.Default) return;
            downAngle = 0;
            upAngle += val * POWER_FACTOR;
        }

        /// <summary>
        /// A down push discards the pending up swing and adds val * POWER_FACTOR to the down
        /// amount.
        /// </summary>
        public void AddDownPower(float val)
        {
            if (state != State.Default) return;
            upAngle = 0;
            downAngle += val * POWER_FACTOR;
        }
    }
}
