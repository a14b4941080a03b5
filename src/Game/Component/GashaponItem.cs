/*
 * Runs a capsule that, when touched, turns into the first item in its createIds, drops the new
 * item at its own position and plays an explode effect. Without createIds, it logs an error and
 * stays as it is.
 */
using Game.Main;
using Game.Main.Model;
using Game.Main.View;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 扭蛋
    /// </summary>
    public class GashaponItem : BaseItem
    {
        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            Transform icon = model.Find("Icon");
            // Moves the icon slightly back in local z so it is not at the same depth as the
            // capsule body.
            icon.SetLocalZ(0.00001f);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            if (itemData.createIds != null)
            {
                // Only the first configured id is used. ChangeItem returns the replacement, or
                // null, in which case no drop or effects follow.
                BaseItem item = Scene.Instance.ChangeItem(this, itemData.createIds[0]);
                if (item != null)
                {
                    item.DropDown(transform.position, true);
                    Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.EXPLODE);
                    Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.EXPLODE_1, item.transform.position + new Vector3(0, 0, -0.0004f), 1f);
                    Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0, -0.0004f), 3);
                }
            }
            else
            {
                // The logged message says the item has no configured object to create, and it
                // includes the item id.
                Trace.LogError("物件" + itemData.id + "未配置创建物件对象", null);
            }
        }
    }
}
