/*
 * An infusion bag whose liquid level is drawn by a shader fill value on its WaterFill sprite. Init
 * gives the material the sprite's vertical range within its texture and restores the level.
 * CheckColls hands the bag to an infusion support whose pipe trigger it overlaps. MinusFillAmount,
 * called through the support while a bracelet is on a character, drains the bag. The level is
 * saved offset by one.
 */
using UnityEngine;
using Game.Main.Model;
using Game.Core;
using Game.Manager;
using Game.Const;
using SimpleJSON;

namespace Game.Component
{
    public class InfusionBagItem : BaseItem
    {
        public float fillAmount;
        protected SpriteRenderer waterSprite;

        public InfusionBagItem()
            : base()
        {

        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.waterSprite = model.Find("WaterFill").GetComponent<SpriteRenderer>(); 
            // Normalises the sprite's rect to its texture, so the shader maps fill onto the
            // sprite's own rows; for example a rect from y 256 to 512 in a 1024-high texture gives
            // _StartY 0.25 and _TotalY 0.25.
            float textureHeight = waterSprite.sprite.texture.height;
            Rect rect = this.waterSprite.sprite.textureRect;
            float startY = rect.yMin / textureHeight;
            float totalY = rect.yMax / textureHeight - startY;
            this.waterSprite.material.SetFloat("_StartY", startY);
            this.waterSprite.material.SetFloat("_TotalY", totalY);
            this.waterSprite.color = itemData.bodyColor;
            // Saved as fillAmount-1, so an archive value of 0 loads as a full bag at 1.
            this.SetFillAmount(data.floatParam1 + 1);
        }

        protected override void CheckColls()
        {
            // Scans the current component overlaps for a support pipe. The first support that
            // accepts the bag ends the check and skips the base handling.
            for (int i = 0; i < this.itemCompColls.Count; i++)
            {
                ItemComponentTrigger.Type type = this.itemCompColls[i].trigger.type;
                if (type == ItemComponentTrigger.Type.InfusionBagBox)
                {
                    BaseItem item = this.itemCompColls[i].trigger.owner;
                    if (item.itemData.scriptType == ItemScriptTypeConst.INFUSION_SUPPORT)
                    {
                        bool ret = ((InfusionSupportItem)item).ChangeInfusionBag(this);
                        if (ret)
                        {
                            return;
                        }                       
                    }
                }
            }
            base.CheckColls();
        }

        public void MinusFillAmount(float val)
        {
            if (fillAmount > 0)
            {
                // Only half the requested amount is removed; for example val 0.1 lowers the fill
                // by 0.05. The level is clamped at zero, and an empty bag ignores further calls.
                fillAmount -= val/2;
                if (fillAmount < 0)
                {
                    fillAmount = 0;
                }
                SetFillAmount(fillAmount);
            }
        }

        protected void SetFillAmount(float val)
        {
            this.fillAmount = val;
            this.waterSprite.material.SetFloat("_Fill", fillAmount);
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.FLOAT_PARAM_1] = this.fillAmount-1;
        }
    }
}
