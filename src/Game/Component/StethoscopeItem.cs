/*
 * Stethoscope on a rope that plays its drag sound only while it touches a character's body, not on
 * every drag. Trigger enter and exit track one character at a time, and releasing the stethoscope
 * animates it back to its place item. PutBackPlaceItemImmediately does the same without animation
 * and is used when the box closes.
 */
using Game.Const;
using Game.Main.Model;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    public class StethoscopeItem : HadRopeItem
    {
        private CharacterItem targetItem;

        public StethoscopeItem() : base()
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
            // Entering a new body replaces the previous target, stopping the previous sound first.
            if (collData.trigger.type == ItemComponentTrigger.Type.Body && collData.trigger.owner.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
            {
                ResetTargetItem();
                targetItem = (CharacterItem)collData.trigger.owner;
                base.PlayDragSound();
            }
        }

        protected override void OnItemCompTriggerExit(ColliderData collData)
        {
            base.OnItemCompTriggerExit(collData);
            // Leaving a different body, or a trigger that is not a body, leaves the current target
            // alone.
            if (targetItem != null && collData.trigger.type == ItemComponentTrigger.Type.Body && collData.trigger.owner.itemData.scriptType == ItemScriptTypeConst.CHARACTER && collData.trigger.owner == targetItem)
            {
                ResetTargetItem();
            }
        }

        /// <summary>
        /// This empty override silences the inherited drag sound; the sound is started explicitly
        /// through base.PlayDragSound on contact with a body.
        /// </summary>
        protected override void PlayDragSound()
        {
        }

        private void ResetTargetItem()
        {
            if (targetItem != null)
            {
                targetItem = null;
                StopDragSound();
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            needBack = true;
        }

        public override void TouchMove(TouchEventData touchEventData)
        {
            base.TouchMove(touchEventData);
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            // Every release starts the return to the place item and stops any contact sound.
            PutBackPlaceItem();
            ResetTargetItem();
        }

        public void PutBackPlaceItemImmediately()
        {
            // Does nothing without a placeItem. Otherwise the item is released from its current
            // parent before being attached to placeItem at its place point, with its position
            // updated.
            if (placeItem != null)
            {
                if (parentItem != null)
                {
                    parentItem.ReleaseAttachItem(this);
                }
                placeItem.AttachItem(this, DepthType.Front, AttachType.PlacePoint, true);
            }
        }
    }
}
