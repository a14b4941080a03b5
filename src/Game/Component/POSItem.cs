/*
 * Shows a three-digit amount on a card terminal and counts it down to zero when a card is swiped.
 * A quick tap plays a button sound and shows a random amount. SwipingCard starts a two-stage
 * animation that LateUpdate advances each frame: a short pause, then a one-second countdown. Every
 * displayed value goes through SetNumber, which also stores it in num so the next swipe knows
 * where to start counting down.
 */
using Game.Component;
using Game.Core;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Const;
using System;
using BasicScript.Component;
using UnityEngine;

namespace Game.Component {
    public class POSItem : BaseItem {
        private const int MIN_NUM = 1;
        private const int MAX_NUM = 1000;

        /// <summary>
        /// Last value passed through SetNumber after clamping; SwipingCard copies it into
        /// originalNum as the countdown start.
        /// </summary>
        private int num;
        private Transform numTrans;
        private SpriteAssets spriteAssets;
        /// <summary>
        /// Digit renderers, looked up on the first SetNumber call and reused afterwards, so the
        /// transform passed on that first call decides which children are drawn.
        /// </summary>
        private SpriteRenderer[] numRenders;

        private bool isPlayAnim;
        /// <summary>
        /// 0 is the pause before counting, 1 is the countdown itself.
        /// </summary>
        private int animStage;
        private float animTimer;
        private int originalNum;

        public POSItem () {

        }

        public override void Init (ItemArchiveData data) {
            base.Init (data);
            numTrans = model.Find ("Num");
            spriteAssets = model.GetComponent<SpriteAssets> ();
        }

        protected override void LateUpdate () {
            base.LateUpdate ();
            if (isPlayAnim) {
                if (animStage == 0) {
                    // Scaled by 4 so this stage ends after about 0.25 seconds; the overshoot is
                    // dropped when the timer resets.
                    animTimer += Time.deltaTime * 4;
                    if (animTimer >= 1) {
                        animStage = 1;
                        animTimer = 0;
                    }
                } else {
                    animTimer += Time.deltaTime;
                    if (animTimer >= 1) {
                        SetNumber (0, numTrans);
                        animTimer = 0;
                        animStage = 0;
                        isPlayAnim = false;
                    } else {
                        // Truncating lerp from the start amount to zero over one second, e.g.
                        // originalNum 500 at animTimer 0.5 shows 250.
                        SetNumber ((int) Mathf.Lerp (originalNum, 0, animTimer), numTrans);
                    }
                }
            }
        }

        public override void QuicklyTouch (TouchEventData touchEventData) {
            base.QuicklyTouch (touchEventData);

            Singleton<AudioManager>.Instance.PlaySound (AudioConst.BTN_1, 0);
            // Random.Range with int bounds excludes the upper one, so this picks 1 to 999.
            SetNumber (UnityEngine.Random.Range (MIN_NUM, MAX_NUM), numTrans);
        }

        public void SwipingCard () {
            // A second swipe while animating is ignored, so the countdown keeps its first start
            // value.
            if (isPlayAnim) {
                return;
            }

            isPlayAnim = true;
            animStage = 0;
            animTimer = 0;
            originalNum = num;

            Singleton<AudioManager>.Instance.PlaySound (AudioConst.POS, 0);
        }

        public void SetNumber (int val, Transform numTrans) {
            // Clamped to what three digits can show; the cases below pad with leading zeros, so 7
            // becomes "0","0","7" and 42 becomes "0","4","2".
            num = Mathf.Clamp (val, 0, 999);
            var nums = new string[3];
            if (num < 10) {
                nums[0] = "0";
                nums[1] = "0";
                nums[2] = num.ToString ();
            } else if (num < 100) {
                nums[0] = "0";
                nums[1] = num.ToString ().Substring (0, 1);
                nums[2] = num.ToString ().Substring (1, 1);
            } else {
                nums[0] = num.ToString ().Substring (0, 1);
                nums[1] = num.ToString ().Substring (1, 1);
                nums[2] = num.ToString ().Substring (2, 1);
            }

            if (numRenders == null) {
                numRenders = new SpriteRenderer[3];
                numRenders[0] = numTrans.Find ("0").GetComponent<SpriteRenderer> ();
                numRenders[1] = numTrans.Find ("1").GetComponent<SpriteRenderer> ();
                numRenders[2] = numTrans.Find ("2").GetComponent<SpriteRenderer> ();
            }

            for (int i = 0; i < nums.Length; i++) {
                // Each digit string is used as a sprite name in spriteAssets.
                numRenders[i].sprite = spriteAssets.GetSprite (nums[i]);
            }
        }

    }
}
