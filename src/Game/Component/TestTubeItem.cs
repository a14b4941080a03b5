/*
 * A test tube cup that pours into neighbouring test tubes. On trigger entry it records another
 * tube as a target when that tube isn't full and this one holds liquid, and it sets a 45 degree
 * tilt. Each frame, liquid moves at half a unit per second to the nearest target on the left,
 * along with this tube's colour. Targets drop out on trigger exit, when full, or all at once on
 * touch up. With no targets, the tilt returns to 0 and the base fill logic runs.
 */
using Game.Const;
using Game.Main.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Component {
	public class TestTubeItem : CupItem {
		private float angleDif;
		private List<TestTubeItem> targetItems = new List<TestTubeItem>();
		private TestTubeItem targetItem;
		private int selectIndex;
		private float minDis;
		private float tempDis;

		public TestTubeItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		protected override void LatedUpdateFill() {
			if (this.rotateAnimType == RotateAnimType.Static && this.tiltAngle != this.targetTiltAngle) {
				this.angleDif = Mathf.Abs (this.tiltAngle - this.targetTiltAngle);
				// Differences over 180 are wrapped, so tilt 359 and target 0 count as 1 degree
				// apart. Within 0.4 degrees the tilt snaps to the target.
				if ((angleDif > 180 ? Mathf.Abs (angleDif - 360) : angleDif) < 0.4f) {
					this.tiltAngle = this.targetTiltAngle;
					this.rotateAnimType = RotateAnimType.Static;
				} else {
					this.tiltAngle = Mathf.LerpAngle (this.tiltAngle, this.targetTiltAngle, Time.deltaTime * 10f);
				}
				this.SetLocalRotation (new Vector3 (0, 0, this.tiltAngle));
			}

			if (this.fillAmount > 0) {
				this.targetItem = GetTargetItem ();
				if (this.targetItem != null) {
					this.MinusFill (Time.deltaTime / 2f);
					this.targetItem.AddFill (Time.deltaTime / 2f);
					this.targetItem.UpdateMixColor (this.waterSprite.color);

					if (this.targetItem.fillAmount >= 1f) {
						this.RemoveTarget (this.targetItem);
					}

					// Clamps at empty and levels the tube once it runs out.
					if (this.fillAmount <= 0) {
						this.fillAmount = 0;
						this.targetTiltAngle = 0;
					}
				} else {
					base.LatedUpdateFill ();
				}
			} else {
				base.LatedUpdateFill ();
			}
		}

		private TestTubeItem GetTargetItem() {
			if (this.targetItems.Count > 0) {
				this.selectIndex = -1;
				this.minDis = float.MaxValue;
				for (int i = 0; i < this.targetItems.Count; i++) {
					TestTubeItem item = this.targetItems [i];
					if (item == null) {
						continue;
					}
					Vector3 pos = item.transform.position;
					// Tubes to the right are skipped, so only one on the left or at the same x can
					// receive liquid.
					if (pos.x > this.transform.position.x) {
						continue;
					}
            			
					this.tempDis = Vector2.Distance (this.transform.position, item.transform.position);
					if (this.tempDis < this.minDis) {
						this.minDis = this.tempDis;
						this.selectIndex = i;
					}
				}

				// -1 means no candidate survived, for example when every target lies to the right.
				// The caller then falls back to the base fill update.
				if (this.selectIndex != -1) {
					return this.targetItems [this.selectIndex];
				}
			}
			return null;
		}

		protected override void OnItemTriggerEnter(ColliderData collData) {
			base.OnItemTriggerEnter(collData);

			if (collData.item != null && collData.item.itemData.scriptType == ItemScriptTypeConst.TEST_TUBE && ((TestTubeItem)collData.item).fillAmount < 1 && this.fillAmount > 0) {
				this.targetTiltAngle = 45;
				if (!this.targetItems.Contains ((TestTubeItem)collData.item)) {
					this.targetItems.Add ((TestTubeItem)collData.item);
				}
			}
		}

		protected override void OnItemTriggerExit(ColliderData collData) {
			base.OnItemTriggerExit(collData);

			this.RemoveTarget(collData.item);
		}

		private void RemoveTarget(BaseItem item) {
			if (item != null && item.itemData.scriptType == ItemScriptTypeConst.TEST_TUBE) {
				this.targetItems.Remove ((TestTubeItem)item);
				if (targetItems.Count <= 0) {
					this.targetTiltAngle = 0;
				}
			}
		}

		public override void TouchUp(TouchEventData touchEventData) {
			base.TouchUp (touchEventData);

			this.targetItems.Clear ();
		}
	}
}
