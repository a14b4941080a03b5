/*
 * A phone that plays the base click sound on the first touch down. isCalling is only ever set true
 * here, so later touches stay silent, and its own PlayClickSound and LateUpdate overrides do
 * nothing.
 */
using Game.Main.Model;
using UnityEngine;

namespace Game.Component {
	public class TelephoneBoothPhoneItem : BaseItem {
		private bool isCalling;
		private float waitTimer;

		public TelephoneBoothPhoneItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		protected override void LateUpdate() {
		}

		public override void TouchDown(TouchEventData touchEventData) {
			base.TouchDown(touchEventData);

			if (isCalling) {
				return;
			}

			isCalling = true;
			this.waitTimer = 0;

			base.PlayClickSound();
		}

		public override void PlayClickSound() {
		}
	}
}
