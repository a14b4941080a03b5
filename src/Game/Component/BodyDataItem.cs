/*
 * Body monitor item with two jointed poles and a display that rides on the pole end point. A quick
 * touch toggles between shrunk and extended, animating both pole rotations over one second while
 * the display follows the point. While shrunk and switched on through IsShowNum, three readings
 * start between 70 and 88 and drift by up to two every 0.2 seconds within 60 to 99. An ECG
 * animation and a looping sound run alongside; otherwise the readings show 00. The state is saved,
 * and SetState restores the pose directly without animation.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Core;
using Game.Manager;
using BasicScript.Component;
using Game.Main.Model;
using Game.XH;
using Game.Const;

namespace Game.Component
{
    public class BodyDataItem : BaseItem
    {
        /// <summary>
        /// Bounds for the readings. The clamp in LateUpdate keeps them within two digits.
        /// </summary>
        private const int MIN_NUM = 60;
        private const int MAX_NUM = 99;
        /// <summary>
        /// Local z rotations in degrees: the _1 values are for pole1 and the _2 values for pole2,
        /// in each state.
        /// </summary>
        private const float SHRINK_1 = -45;
        private const float SHRINK_2 = 45;
        private const float EXTEND_1 = -60;
        private const float EXTEND_2 = 100;

        /// <summary>
        /// state is the resting pose that gets saved. anim is the transition in progress and
        /// returns to Static once it finishes.
        /// </summary>
        private State state;
        private Anim anim;

        private Transform pole1;
        private Transform pole2;
        private Transform point;
        private Transform displayer;

        private float animTimer;
        private float curAnimVal1;
        private float targetAnimVal1;
        private float curAnimVal2;
        private float targetAnimVal2;

        private Vector2 newPosition;

        private bool isShowNum;
        private int num1;
        private int num2;
        private int num3;
        private Transform num1Trans;
        private Transform num2Trans;
        private Transform num3Trans;
        private float timer;

        private SpriteAssets spriteAssets;
        private Dictionary<Transform, SpriteRenderer[]> numDic = new Dictionary<Transform, SpriteRenderer[]>();
        private FrameAnimation ecg;

        public BodyDataItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            pole1 = model.Find("Pole1");
            pole2 = pole1.Find("Sprite/Pole2");
            pole2.SetLocalZ(-0.00001f);
            point = pole2.Find("Sprite/Point");
            displayer = model.Find("Displayer");
            displayer.SetLocalZ(-0.00003f);
            Transform sprite = displayer.Find("Sprite");
            sprite.SetLocalZ(0.00001f);

            spriteAssets = model.GetComponent<SpriteAssets>();
            num1Trans = displayer.Find("Num1");
            num2Trans = displayer.Find("Num2");
            num3Trans = displayer.Find("Num3");
            ecg = displayer.Find("ECG").GetComponent<FrameAnimation>();

            SetState((State)data.state);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (isShowNum && state == State.Shrink)
            {
                timer += Time.deltaTime;
                if (timer >= 0.2f)
                {
                    timer = 0;
                    // Random.Range(-2, 3) on ints yields -2 to 2, so each reading moves by at most
                    // two per tick. For example, 99 plus 2 is clamped back to 99.
                    num1 = Mathf.Clamp(num1 + Random.Range(-2, 3), MIN_NUM, MAX_NUM);
                    num2 = Mathf.Clamp(num2 + Random.Range(-2, 3), MIN_NUM, MAX_NUM);
                    num3 = Mathf.Clamp(num3 + Random.Range(-2, 3), MIN_NUM, MAX_NUM);
                    SetNumber(num1, num1Trans);
                    SetNumber(num2, num2Trans);
                    SetNumber(num3, num3Trans);
                }
            }

            // Only the pole transition below is skipped when static. The readings above still
            // update.
            if (anim == Anim.Static)
                return;

            animTimer += Time.deltaTime;
            // animTimer goes from 0 to 1 over one second, and Mathf.Lerp clamps t to 1. The last
            // frame therefore lands exactly on the target angle.
            pole1.SetLocalRotationZ(Mathf.Lerp(curAnimVal1, targetAnimVal1, animTimer));
            pole2.SetLocalRotationZ(Mathf.Lerp(curAnimVal2, targetAnimVal2, animTimer));
            // The display keeps a fixed offset from Point. It is recomputed every animated frame
            // because Point moves with both poles.
            newPosition = point.position + new Vector3(0.27f, -0.42f);
            displayer.SetXY(newPosition.x, newPosition.y);

            if (animTimer >= 1)
            {
                anim = Anim.Static;
            }
        }

        /// <summary>
        /// Splits num into two digit sprites looked up by digit name. A value below 10 gets a
        /// leading zero, so 0 shows "0","0" and 75 shows "7","5". A value of 100 shows only
        /// "1","0". Renderers are found once per digit transform and cached in numDic.
        /// </summary>
        public void SetNumber(int num, Transform numTrans)
        {
            string str0 = null;
            string str1 = null;
            if (num < 10)
            {
                str0 = "0";
                str1 = num.ToString();
            }
            else
            {
                str0 = num.ToString().Substring(0, 1);
                str1 = num.ToString().Substring(1, 1);
            }
            string[] strs = new string[2] { str0, str1 };
            SpriteRenderer[] renderers = new SpriteRenderer[2];
            if (numDic.ContainsKey(numTrans))
            {
                renderers = numDic[numTrans];
            }
            else
            {
                renderers = new SpriteRenderer[2];
                renderers[0] = numTrans.Find("0").GetComponent<SpriteRenderer>();
                renderers[1] = numTrans.Find("1").GetComponent<SpriteRenderer>();
                numDic.Add(numTrans, renderers);
            }
            for (int i = 0; i < strs.Length; i++)
            {
                string str = strs[i];
                renderers[i].sprite = spriteAssets.GetSprite(str);
            }
        }

        /// <summary>
        /// Called on each toggle and from IsShowNum so the readings, the ECG animation and the
        /// looping sound follow whether numbers should show. Resetting timer makes the first drift
        /// wait a full 0.2 seconds.
        /// </summary>
        private void CheckNumShow()
        {
            if (isShowNum && state == State.Shrink)
            {
                num1 = Random.Range(MIN_NUM + 10, MAX_NUM - 10);
                num2 = Random.Range(MIN_NUM + 10, MAX_NUM - 10);
                num3 = Random.Range(MIN_NUM + 10, MAX_NUM - 10);
                ecg.Play();
                this.PlayAudio(AudioConst.ECG, true);
            }
            else
            {
                num1 = 0;
                num2 = 0;
                num3 = 0;
                ecg.GotoFirstFrame();
                ecg.Stop();
                this.RemoveAudioPlayer();
            }
            SetNumber(num1, num1Trans);
            SetNumber(num2, num2Trans);
            SetNumber(num3, num3Trans);
            timer = 0;
        }

        public void IsShowNum(bool val)
        {
            isShowNum = val;
            CheckNumShow();
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // Touches are ignored mid-transition, so a new animation never starts from a half-way
            // angle.
            if (anim != Anim.Static)
                return;

            Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);

            // The state flips before the poles move, so CheckNumShow below already sees the new
            // state. Going to Extend stops the readings; going to Shrink starts them if they are
            // enabled.
            if (state == State.Shrink)
            {
                anim = Anim.Extend;
                state = State.Extend;
                curAnimVal1 = SHRINK_1;
                targetAnimVal1 = EXTEND_1;
                curAnimVal2 = SHRINK_2;
                targetAnimVal2 = EXTEND_2;
            }
            else if (state == State.Extend)
            {
                anim = Anim.Shrink;
                state = State.Shrink;
                curAnimVal1 = EXTEND_1;
                targetAnimVal1 = SHRINK_1;
                curAnimVal2 = EXTEND_2;
                targetAnimVal2 = SHRINK_2;
            }
            CheckNumShow();
            animTimer = 0;
        }

        /// <summary>
        /// Puts both poles straight at the angles of the given state, sets the collider offset for
        /// that pose, and places the display at its offset from Point.
        /// </summary>
        private void SetState(State val)
        {
            state = val;
            if (state == State.Extend)
            {
                pole1.SetLocalRotationZ(EXTEND_1);
                pole2.SetLocalRotationZ(EXTEND_2);
                coll.offset = new Vector2(0.9f, -0.48f);
            }
            else if (state == State.Shrink)
            {
                pole1.SetLocalRotationZ(SHRINK_1);
                pole2.SetLocalRotationZ(SHRINK_2);
                coll.offset = new Vector2(1.45f, -0.52f);
            }
            newPosition = point.position + new Vector3(0.27f, -0.42f);
            displayer.SetXY(newPosition.x, newPosition.y);
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // Saves the target state, so an item saved mid-animation reloads in its end pose.
            obj[AttributeName.STATE] = (int)state;
        }

        private enum Anim
        {
            Static,
            Extend,
            Shrink
        }

        /// <summary>
        /// Saved as an int, so Shrink is stored as 0 and Extend as 1.
        /// </summary>
        private enum State
        {
            Shrink,
            Extend
        }
    }
}
