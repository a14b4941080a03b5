/*
 * Lets a draggable tool act on a character's mouth. Entering a mouth trigger opens the mouth and
 * registers the tool with the scene's tooth machine displayer. Leaving that mouth, or releasing
 * the touch, closes it and unregisters the tool. The displayer is looked up by script type on
 * first need and cached, and on release the tool is also sent back to its placed spot.
 */
using System;
using Game.Const;
using Game.Core;
using Game.Component.Character;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class ToothToolItem : HadRopeItem
    {
        /// <summary>
        /// Stays null if the scene has no displayer; the tool then only opens and closes mouths.
        /// </summary>
        private ToothMachineDisplayerItem displayer;

        private CharacterItem targetItem;

        public ToothToolItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public override void ResetState()
        {
            base.ResetState();
            InitPlaceItem();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            UpdatePutBackAnim();
        }

        protected override void OnItemCompTriggerEnter(ColliderData collData)
        {
            base.OnItemCompTriggerEnter(collData);
            // Only Mouth triggers owned by a CharacterItem or a subclass count.
            if (collData.trigger.type == ItemComponentTrigger.Type.Mouth &&
                typeof(CharacterItem).IsAssignableFrom(collData.trigger.owner.GetType()))
            {
                // Passing false closes any previous mouth but keeps the registration, since
                // AddToothTool runs again just below.
                ResetTarget(false);
                targetItem = (CharacterItem)collData.trigger.owner;
                ((CharacterItem)collData.trigger.owner).SetMouthState(Face.MouthState.Open);
                if (displayer == null)
                {
                    var item = Singleton<Scene>.Instance
                        .GetItemByScriptType(ItemScriptTypeConst.TOOTH_MACHINE_DISPLAYER);
                    if (item != null)
                    {
                        displayer = (ToothMachineDisplayerItem)item;
                    }
                }

                if (displayer != null)
                {
                    displayer.AddToothTool(this);
                }
            }
        }

        /// <summary>
        /// Left empty; while the tool is registered, the displayer plays this tool's drag sound
        /// instead.
        /// </summary>
        protected override void PlayDragSound()
        {
        }

        protected override void OnItemCompTriggerExit(ColliderData collData)
        {
            base.OnItemCompTriggerExit(collData);
            // Only an exit from the mouth that was entered unregisters, so leaving another trigger
            // does not stop the game.
            if (targetItem != null && collData.trigger.type == ItemComponentTrigger.Type.Mouth &&
                collData.trigger.owner == targetItem)
            {
                ResetTarget(true);
            }
        }

        private void ResetTarget(bool stopDisplayer)
        {
            if (targetItem != null)
            {
                targetItem.SetMouthState(Face.MouthState.Normal);
                targetItem = null;
            }

            if (stopDisplayer)
            {
                if (displayer == null)
                {
                    var item = Singleton<Scene>.Instance
                        .GetItemByScriptType(ItemScriptTypeConst.TOOTH_MACHINE_DISPLAYER);
                    if (item != null)
                    {
                        displayer = (ToothMachineDisplayerItem)item;
                    }
                }

                if (displayer != null)
                {
                    displayer.RemoveToothTool(this);
                }
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            needBack = true;
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            PutBackPlaceItem();
            // Releasing always unregisters from the displayer, even while still inside a mouth.
            ResetTarget(true);
        }
    }
}
