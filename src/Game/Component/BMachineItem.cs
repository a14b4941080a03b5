/*
 * Tracks which character body triggers overlap this machine and mirrors the current one onto the
 * scene's displayer item. Enter and exit events keep a list of overlapping body triggers, with the
 * newest as target. When the target leaves, the most recently added remaining trigger takes over.
 * Touching the item clears the list, and releasing it also clears the display. The displayer is
 * looked up by script type and cached once found.
 */
using UnityEngine;
using Game.Core;
using Game.XH;
using Game.Main.View;
using System.Collections.Generic;
using Game.Main.Model;
using Game.Const;

namespace Game.Component
{
    public class BMachineItem : LinkRopeItem
    {
        private ItemComponentTrigger target;
        private BaseItem displayer;

        /// <summary>
        /// Overlapping character body triggers in arrival order. Duplicates are skipped on enter,
        /// so the last element is the most recent one still inside.
        /// </summary>
        private List<ItemComponentTrigger> triggers = new List<ItemComponentTrigger>();

        public BMachineItem() : base() { }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void OnItemCompTriggerEnter(ColliderData collData)
        {
            base.OnItemCompTriggerEnter(collData);
            if (collData.trigger != null && collData.trigger.type == ItemComponentTrigger.Type.Body && collData.trigger.owner.itemData.scriptType == ItemScriptTypeConst.CHARACTER && !triggers.Contains(collData.trigger))
            {
                triggers.Add(collData.trigger);

                target = collData.trigger;
                CheckDisplayerState();
            }
        }

        protected override void OnItemCompTriggerExit(ColliderData collData)
        {
            base.OnItemCompTriggerExit(collData);

            // Removal runs for any exiting trigger, not just character bodies. List.Remove returns
            // false and changes nothing when the trigger was never added.
            triggers.Remove(collData.trigger);
            // Only a change of target needs the display refreshed. A non-target trigger leaving
            // leaves it as it is.
            if (collData.trigger == target)
            {
                if (triggers.Count > 0)
                {
                    target = triggers[triggers.Count - 1];
                }
                else
                {
                    target = null;
                }
                CheckDisplayerState();
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);

            // Picking the item up forgets every overlap, so triggers entered before the drag do
            // not linger as targets. TouchDown leaves the display unchanged, while TouchUp also
            // clears it.
            triggers.Clear();
            target = null;
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);

            triggers.Clear();
            target = null;
            CheckDisplayerState();
        }

        private void CheckDisplayerState()
        {
            if (target != null)
            {
                // The owner is cast to CharacterItem, which holds because OnItemCompTriggerEnter
                // only admits triggers whose owner has the character script type.
                if (GetDisplayer() != null && target != null && target.owner != null)
                {
                    ((BMachineDisplayerItem)GetDisplayer()).ShowDisplayer((CharacterItem)target.owner);
                }
            }
            else
            {
                if (GetDisplayer() != null)
                {
                    ((BMachineDisplayerItem)GetDisplayer()).ShowDisplayer(null);
                }
            }
        }

        /// <summary>
        /// Finds the displayer on first use and caches it. While none exists in the scene, the
        /// lookup is repeated on each call.
        /// </summary>
        private BaseItem GetDisplayer()
        {
            if (displayer == null)
            {
                displayer = Singleton<Scene>.Instance.GetItemByScriptType(ItemScriptTypeConst.B_MACHINE_DISPLAYER);
            }
            return displayer;
        }
    }
}
