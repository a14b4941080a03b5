/*
 * Shakes a waxing machine's model around its initial local position while it is pressed. TouchDown
 * switches to Shake, and LateUpdate then applies a fresh random offset of up to 0.04 on each axis
 * every frame. TouchUp switches back to Static and restores the stored position.
 */
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 打蜡机
    /// </summary>
    public class WaxingMachineItem : BaseItem
    {
        public enum Anim { Static, Shake }

        // 动画状态
        private Anim anim;

        // 原始位置
        Vector3 originalPos;

        public WaxingMachineItem()
        {
        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            // Offsets are taken from this stored point rather than accumulated, so the model never
            // drifts.
            originalPos = model.localPosition;
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (anim == Anim.Static)
            {
                return;
            }
            if (anim == Anim.Shake)
            {
                XHTransform.SetLocalXY(model, originalPos.x + UnityEngine.Random.Range(-0.04f, 0.04f), originalPos.y + Random.Range(-0.04f, 0.04f));
            }
        }

        public override void TouchDown(Game.Main.Model.TouchEventData touchEventData)
        {
            anim = Anim.Shake;
            base.TouchDown(touchEventData);
        }

        public override void TouchUp(Game.Main.Model.TouchEventData touchEventData)
        {
            anim = Anim.Static;
            // 停止动画
            XHTransform.SetLocalXY(model, originalPos.x, originalPos.y);
            base.TouchUp(touchEventData);
        }
    }
}
