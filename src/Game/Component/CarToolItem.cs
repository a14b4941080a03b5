/*
 * Wobbles the child "Tool" while the item is dragged. A counter swings between -1 and 1 at 4 units
 * per second, and the tool turns 15 degrees times that counter. Each touch down restarts from 0
 * swinging upward, and touch up sets the rotation back to zero.
 */
using Game.Const;
using Game.Core;
using UnityEngine;

namespace Game.Component {
	public class CarToolItem : BaseItem {
		private Transform tool;
		private float counter;
		private bool isAdd;

		public CarToolItem() : base() {
		}

		public override void Init(Main.Model.ItemArchiveData data) {
			base.Init(data);
			tool = model.Find("Tool");
		}

		protected override void LateUpdate() {
			base.LateUpdate();
			if (isDrag) {
				if (isAdd) {
					// One full swing from -1 to 1 takes 0.5 seconds.
					counter += Time.deltaTime * 4;
					if (counter >= 1) {
						counter = 1;
						isAdd = false;
					}
				} else {
					counter -= Time.deltaTime * 4;
					if (counter <= -1) {
						counter = -1;
						isAdd = true;
					}
				}
				tool.localEulerAngles = new Vector3(0, 0, 15 * counter);
			}
		}

		public override void TouchDown(Main.Model.TouchEventData touchEventData) {
			base.TouchDown(touchEventData);
			counter = 0;
			isAdd = true;
		}

		public override void TouchUp(Main.Model.TouchEventData touchEventData) {
			base.TouchUp(touchEventData);
			tool.localEulerAngles = new Vector3(0, 0, 0);
		}
	}
}
