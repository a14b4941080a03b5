/*
 * Holds packed items out of sight and spills them out when tapped. AttachItem hides an item
 * attached with AttachType.Pack, and ReleaseAttachItem shows it again, so visibility follows the
 * attachment. A quick tap releases every child at the box position, fires game.remove_item with
 * the box's archive index, and plays the explosion sound and effects.
 */
using Game.Core;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Const;
using UnityEngine;

namespace Game.Component {

    /// <summary>
    /// 包装盒
    /// </summary>
    public class PackingBoxItem : BaseItem {

        public override void Init (ItemArchiveData data) {
            base.Init (data);
        }

        public override void QuicklyTouch (TouchEventData touchEventData) {
            base.QuicklyTouch (touchEventData);

            // Goes from the end so the loop stays correct if releasing removes the child from
            // childItems.
            for (int i = childItems.Count - 1; i >= 0; i--) {
                var item = childItems[i];
                ReleaseAttachItem (item);
                item.SetPosition (transform.position.x, transform.position.y, transform.position.z);
                item.DropDown (transform.position, true);
            }

            GlobalEventSystem.Fire (new BaseEvent ("game.remove_item", archiveData.index));

            Singleton<AudioManager>.Instance.PlaySound (AudioConst.EXPLODE, 0);
            Singleton<EffectManager>.Instance.ShowEffect (PathConst.EFFECT + itemData.effect, transform.position + Vector3.up * 0.4f + Vector3.back * 0.0004f, 1);
            Singleton<EffectManager>.Instance.ShowEffect (PathConst.EFFECT + EffectConst.BLINK_1, transform.position + Vector3.up * 0.4f + Vector3.back * 0.0004f, 3);
        }

        public override bool AttachItem (BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition) {
            bool attached = base.AttachItem (item, depthType, attachType, updatePosition);

            if (attached && attachType == BaseItem.AttachType.Pack) {
                // Hidden only when the base attach succeeded and the item was packed, not merely
                // placed.
                item.SetVisible (false);
            }

            return attached;
        }

        public override void ReleaseAttachItem (BaseItem item) {
            // Checked before the base release, while the item still carries its Pack attach type.
            if (item.attachType == BaseItem.AttachType.Pack) {
                item.SetVisible (true);
            }
            base.ReleaseAttachItem (item);
        }

    }
}
