/*
 * Models a height-measuring machine whose pole the player drags up and down. The pole's local Y is
 * clamped between a minimum and a maximum and mapped to a reading from 0 to 200, which is shown as
 * three sprite digits. Init restores the saved Y or uses the pole's authored position. SetPoleY
 * clamps the value, moves the pole, computes the reading and passes it to InitNumber, and the
 * touch handlers feed drag deltas into SetPoleY. PackData saves the clamped Y so the reading
 * returns on reload.
 */
using System.Globalization;
using UnityEngine;
using Game.Main.Model;
using Game.Const;
using Game.XH;
using SimpleJSON;
using BasicScript.Component;

namespace Game.Component
{
    public class HeightMachineItem : BaseItem
    {
        /// <summary>
        /// Pole travel range in local units; the reading scales linearly across it.
        /// </summary>
        private const float MAX_PLOE_Y = 4.5f;
        private const float MIN_PLOE_Y = 0.6f;
        /// <summary>
        /// Reading shown when the pole is at the top of its travel.
        /// </summary>
        private const int MAX_NUM = 200;
        private float ploeY;
        /// <summary>
        /// Touch Y from the previous down or move event, used to turn each move into a delta.
        /// </summary>
        private float lastTouchY;
        private int num;

        private Transform pole;
        private SpriteRenderer[] nums;

        public HeightMachineItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            pole = this.model.Find("Pole");
            Transform numTrans = this.model.Find("Num");
            if (numTrans != null)
            {
                // Slots 0, 1 and 2 take the hundreds, tens and ones digits, from children named 0,
                // 1 and 2.
                nums = new SpriteRenderer[3];
                nums[0] = numTrans.Find("0").GetComponent<SpriteRenderer>();
                nums[1] = numTrans.Find("1").GetComponent<SpriteRenderer>();
                nums[2] = numTrans.Find("2").GetComponent<SpriteRenderer>();
            }
            // A saved Y of exactly 0 falls back to the pole's scene position; 0 lies below the
            // minimum, so it would be clamped anyway.
            if (data.modelY != 0)
            {
                SetPoleY(data.modelY);
            }
            else
            {
                SetPoleY(pole.localPosition.y);
            }    
        }

        private void SetPoleY(float val)
        {
            if (val > MAX_PLOE_Y)
            {
                val = MAX_PLOE_Y;
            }
            else if(val<MIN_PLOE_Y)
            {
                val = MIN_PLOE_Y;
            }
            ploeY = val;
            XHTransform.SetLocalY(pole, ploeY);

            // A pole at MIN_PLOE_Y reads 0 and one at MAX_PLOE_Y reads 200, since 3.9/3.9*200 =
            // 200. Values in between are floored, so the reading rises one step for every 3.9/200
            // = 0.0195 units of travel.
            num = Mathf.FloorToInt((ploeY - MIN_PLOE_Y) / (MAX_PLOE_Y - MIN_PLOE_Y) *MAX_NUM);
            InitNumber(num);
        }

        public void InitNumber(int val)
        {
            // Keeps the stored reading within 0 to MAX_NUM.
            if (num < 0)
            {
                num = 0;
            }
            else if (num > MAX_NUM)
            {
                num = MAX_NUM;
            }
            // Without a Num child there are no digit renderers, so only the stored reading
            // changes.
            if (nums == null)
            {
                return;
            }

            string[] vals = new string[3];
            // Pads the reading to three characters with leading zeros; for example 7 becomes 0,0,7
            // and 42 becomes 0,4,2.
            if (val < 10)
            {
                vals[0] = "0";
                vals[1] = "0";
                vals[2] = val.ToString();
            }
            else if (val < 100)
            {
                vals[0] = "0";
                vals[1] = num.ToString().Substring(0, 1);
                vals[2] = num.ToString().Substring(1, 1);
            }
            else
            {
                vals[0] = num.ToString().Substring(0, 1);
                vals[1] = num.ToString().Substring(1, 1);
                vals[2] = num.ToString().Substring(2, 1);
            }
            // Each digit sprite is looked up by its character name in the model's SpriteAssets
            // list. A digit with no matching sprite keeps its previous sprite.
            SpriteAssets spriteAssets = model.GetComponent<SpriteAssets>();
            for (int j = 0; j < vals.Length; j++)
            {
                string spriteName = vals[j];
                if (spriteAssets != null && spriteAssets.data != null && spriteAssets.data.sprites != null)
                {
                    for (int i = 0; i < spriteAssets.data.sprites.Count; i++)
                    {
                        if (spriteAssets.data.sprites[i] != null && spriteAssets.data.sprites[i].name.Equals(spriteName))
                        {
                            nums[j].sprite = spriteAssets.data.sprites[i];
                            break;
                        }
                    }
                }
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            this.lastTouchY = touchEventData.curPos.y;
        }

        public override void TouchMove(TouchEventData touchEventData)
        {
            // Adds the vertical drag since the last event to the pole's current Y, so the pole
            // follows the finger, and SetPoleY clamps the result.
            float val = pole.localPosition.y + (touchEventData.curPos.y - this.lastTouchY);
            SetPoleY(val);
            this.lastTouchY = touchEventData.curPos.y;
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Three decimals with the invariant culture, so the saved string uses the same format
            // under any locale.
            obj[AttributeName.MODEL_Y] = ploeY.ToString("F3", CultureInfo.InvariantCulture);
        }
    }
}
