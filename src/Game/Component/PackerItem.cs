/*
 * Wraps items dropped onto a packing machine into a randomly chosen packing box after a short
 * delay. AttachItem queues each newly attached item that is not itself a packing box. LateUpdate
 * ages the queue, and once an entry has waited more than 0.6 seconds it creates a box from
 * itemData.createIds, moves the item into it, and plays the explosion sound and effects.
 * ReleaseAttachItem drops the item's queue entry, so an item taken off before its delay runs out
 * is never packed.
 */
using Game.Core;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Const;
using System;
using System.Collections.Generic;
using BasicScript.Component;
using UnityEngine;

namespace Game.Component {

    /// <summary>
    /// 打包机
    /// </summary>
    public class PackerItem : BaseItem {
        /// <summary>
        /// Items waiting to be packed, each with the seconds it has waited; AttachItem checks
        /// IsContainsItem, so each item appears at most once.
        /// </summary>
        private List<WaitPackItem> waitPackItems = new List<WaitPackItem>();

        public override void Init (ItemArchiveData data) {
            base.Init (data);
        }

        protected override void LateUpdate () {
            // Without configured box ids nothing can be created, so this logs and skips the frame,
            // every frame.
            if (itemData.createIds == null) {
                Trace.LogError ("打包机未配置包装盒物件" + itemData.id);
                return;
            }

            // Walks backwards so removals, including the one done inside ReleaseAttachItem, skip
            // no entries.
            for (int i = waitPackItems.Count - 1; i >= 0; i--) {
                var item = waitPackItems[i];
                item.time += Time.deltaTime;
                if (item.time > 0.6f) {
                    // An item that is already packed is only dropped from the queue.
                    if (item.item.attachType != AttachType.Pack) {
                        BaseItem newItem = Singleton<Scene>.Instance.CreateItem (itemData.createIds[UnityEngine.Random.Range (0, itemData.createIds.Length)], item.item.transform.position);
                        if (newItem != null) {
                            // Releasing removes this same entry from waitPackItems, so the
                            // continue below skips RemoveAt.
                            ReleaseAttachItem (item.item);
                            newItem.AttachItem (item.item, DepthType.Back, BaseItem.AttachType.Pack, false);
                            newItem.DropDown (item.item.transform.position, true);
                            Singleton<AudioManager>.Instance.PlaySound (AudioConst.EXPLODE, 0);
                            Singleton<EffectManager>.Instance.ShowEffect (PathConst.EFFECT + EffectConst.EXPLODE_1, newItem.transform.position + Vector3.up * 0.4f + Vector3.back * 0.0004f, 1);
                            Singleton<EffectManager>.Instance.ShowEffect (PathConst.EFFECT + EffectConst.BLINK_1, newItem.transform.position + Vector3.up * 0.4f + Vector3.back * 0.0004f, 3);
                            continue;
                        }
                    }
                    // Reached when the item was already packed or no box could be created.
                    waitPackItems.RemoveAt (i);
                }
            }
        }

        public override bool AttachItem (BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition) {
            // Packing boxes are not queued, so a box set on the machine is not wrapped again; the
            // entry is added whatever the base attach returns.
            if (item.itemData.scriptType != ItemScriptTypeConst.PACKING_BOX && !IsContainsItem (item)) {
                waitPackItems.Add (new WaitPackItem (item, 0));
            }

            return base.AttachItem (item, depthType, attachType, updatePosition);
        }

        public override void ReleaseAttachItem (BaseItem item) {
            for (int i = 0; i < waitPackItems.Count; i++) {
                if (waitPackItems[i].item == item) {
                    waitPackItems.RemoveAt (i);
                    break;
                }
            }
            base.ReleaseAttachItem (item);
        }

        public bool IsContainsItem (BaseItem item) {
            for (int i = 0; i < waitPackItems.Count; i++) {
                if (waitPackItems[i].item == item) {
                    return true;
                }
            }
            return false;
        }

    }

    /// <summary>
    /// One queue entry: the attached item and how long it has waited.
    /// </summary>
    public class WaitPackItem {
        public BaseItem item;
        public float time;

        public WaitPackItem (BaseItem item, float time) {
            this.item = item;
            this.time = time;
        }

    }
}
