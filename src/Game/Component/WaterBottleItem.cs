/*
 * Shows a water bottle's "DragEfc" child while it is pressed and hides it again on release, after
 * the base touch handling runs.
 */
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 水瓶
    /// </summary>
    public class WaterBottleItem : BaseItem
    {
        public WaterBottleItem()
        {

        }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void TouchDown(Game.Main.Model.TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            XHTransform.SetObjectActive(model.Find("DragEfc"), true);
        }

        public override void TouchUp(Game.Main.Model.TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            XHTransform.SetObjectActive(model.Find("DragEfc"), false);
        }
    }
}
