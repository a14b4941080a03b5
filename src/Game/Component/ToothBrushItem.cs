/*
 * A toothbrush whose drag effect and sound are muted by empty overrides and play only while it
 * touches a character's mouth trigger. Entering that trigger opens the character's mouth and
 * starts the effect and sound through the base methods. Leaving it or lifting the touch sets the
 * mouth back to normal.
 */
using Game.Component.Character;
using Game.Core;
using Game.Main.Model;
using System;
using UnityEngine;

namespace Game.Component {
	public class ToothBrushItem : BaseItem {
		private CharacterItem targetItem;
		private ItemComponentTrigger targetTrigger;

		public ToothBrushItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		protected override void PlayDragEffect(float z = -0.0004f) {
		}

		protected override void PlayDragSound() {
		}

		protected override void OnItemCompTriggerEnter(ColliderData collData) {
			base.OnItemCompTriggerEnter(collData);
			if (collData.trigger.type == ItemComponentTrigger.Type.Mouth && 
				typeof(CharacterItem).IsAssignableFrom(collData.trigger.owner.GetType())) {
				this.targetTrigger = collData.trigger;
				this.targetItem = (CharacterItem)collData.trigger.owner;
				this.targetItem.SetMouthState (Face.MouthState.Open);

				base.PlayDragEffect ();
				base.PlayDragSound ();
			}
		}

		protected override void OnItemCompTriggerExit(ColliderData collData) {
			base.OnItemCompTriggerExit(collData);
			if (collData.trigger == this.targetTrigger) {
				this.ResetTarget ();

				this.StopDragSound ();
				this.StopDragEffect ();
			}
		}

		public override void TouchUp(TouchEventData touchEventData) {
			base.TouchUp(touchEventData);
			this.ResetTarget ();
		}

		private void ResetTarget() {
			// The null check makes repeat calls harmless, for example a touch up after the trigger
			// has already exited.
			if (this.targetItem != null) {
				this.targetItem.SetMouthState (Face.MouthState.Normal);
				this.targetTrigger = null;
				this.targetItem = null;
			}
		}
	}
}
