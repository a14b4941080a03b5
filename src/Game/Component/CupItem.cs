/*
 * A cup whose Water child is scaled vertically by fillAmount (0 to 1) and hidden when empty. While
 * the cup sits in a WaterOutlet trigger, LateUpdate keeps adding water and blends the outlet
 * item's bodyColor in by the share just added. Entering registers the cup with non-faucet
 * dispensers and leaving unregisters it. Saving keeps the colour and only the fill beyond the
 * starting amount.
 */
using System.Globalization;
using Game.Main.Model;
using Game.XH;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 杯子：装着水（Water），倒进来的水和原来的混合颜色
    /// A cup: it holds water (its child Water); water poured in mixes with the colour already there
    /// </summary>
    public class CupItem : BaseItem
    {
        public float fillAmount;                //水量，0-1
        protected SpriteRenderer waterSprite;
        protected float tiltAngle;              //当前角度，targetTiltAngle是目标角度
        private Transform water;
        private float startFill;                //新物件的水量（scriptParams）
        private float lastAdd;                  //上次倒进来的水量
        private WaterDispenserItem dispenser;   //杯子在它的出水口下面/the dispenser (or faucet) whose outlet the cup is held under

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            this.water = this.model.Find("Water");
            this.waterSprite = this.water.GetComponent<SpriteRenderer>();
            this.waterSprite.color = data.color;
            // Invariant culture makes "0.5" parse the same on every locale; a failed parse leaves
            // startFill at 0.
            float.TryParse(this.itemData.scriptParams, NumberStyles.Float, CultureInfo.InvariantCulture, out this.startFill);
            // floatParam1 holds the offset PackData saved, so start plus offset restores the saved
            // level.
            this.fillAmount = Mathf.Clamp01(this.startFill + data.floatParam1);
            this.UpdateWater();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            this.LatedUpdateFill();
            if (this.dispenser != null)
            {
                // Half of each frame's time fills an empty cup in about two seconds.
                this.AddFill(Time.deltaTime / 2);
                this.UpdateMixColor(this.dispenser.itemData.bodyColor);
            }
        }

        //饮水机只在有杯子时出水；水龙头开着就一直出水/A dispenser's stream shows only while it has cups; a faucet's runs while it is open
        protected override void OnItemCompTriggerEnter(ColliderData collData)
        {
            base.OnItemCompTriggerEnter(collData);
            if (collData.trigger.type == ItemComponentTrigger.Type.WaterOutlet)
            {
                // The outlet's owner is taken as a WaterDispenserItem, FaucetItem included.
                this.dispenser = (WaterDispenserItem)collData.item;
                if (!(this.dispenser is FaucetItem))
                {
                    this.dispenser.AddTargetItem(this);
                }
            }
        }

        protected override void OnItemCompTriggerExit(ColliderData collData)
        {
            base.OnItemCompTriggerExit(collData);
            // Leaving another item's trigger keeps the current dispenser.
            if (collData.item == this.dispenser)
            {
                if (!(this.dispenser is FaucetItem))
                {
                    this.dispenser.RemoveTargetItem(this);
                }
                this.dispenser = null;
            }
        }

        //水面保持水平
        protected virtual void LatedUpdateFill()
        {
            // Counter-rotating by the cup's own angle keeps the water level.
            this.water.SetLocalRotationZ(-this.transform.localEulerAngles.z);
        }

        public bool isFull()
        {
            return this.fillAmount >= 1f;
        }

        public void AddFill(float val)
        {
            float old = this.fillAmount;
            this.fillAmount = Mathf.Clamp01(this.fillAmount + val);
            // lastAdd is what the clamp actually let in, so it is 0 once the cup is full.
            this.lastAdd = this.fillAmount - old;
            this.UpdateWater();
        }

        public void MinusFill(float val)
        {
            this.fillAmount = Mathf.Clamp01(this.fillAmount - val);
            this.UpdateWater();
        }

        //倒进来的水按水量混合颜色
        public void UpdateMixColor(Color32 color)
        {
            // Adding 0.1 to reach 0.5 gives t = 0.2, moving the colour a fifth of the way to the
            // inflow; a full cup gets t = 0 and stays the same.
            float t = this.fillAmount > 0f ? this.lastAdd / this.fillAmount : 1f;
            this.waterSprite.color = Color.Lerp(this.waterSprite.color, color, t);
        }

        private void UpdateWater()
        {
            this.water.SetObjectActive(this.fillAmount > 0f);
            this.water.SetLocalScaleY(this.fillAmount);
        }

        public override void PackData(JSONObject obj)
        {
            this.archiveData.color = this.waterSprite.color;
            // With startFill 0.3 and fill 0.8, 0.5 is saved.
            this.archiveData.floatParam1 = this.fillAmount - this.startFill;
            base.PackData(obj);
        }
    }
}
