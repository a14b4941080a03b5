/*
 * Box with Close and Open states. Closed turns off its platform collider and child colliders, and
 * any item attached while closed has all of its colliders turned off. Open turns the platform and
 * child colliders back on. The state is always saved and is restored in Init.
 */
using Game.Main.Model;
using UnityEngine;
using Game.Const;

namespace Game.Component {
	public class CatMachineBoxItem : BaseItem {
		public enum State {
			Close,
			Open
		}

		public State state;

		public CatMachineBoxItem() : base() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
			SetState((State)data.state);
		}

		public void SetState(State val) {
			state = val;
			if (state == State.Close) {
				SetPlatformColliderEnable(false);
				SetChildsColliderEnabled(false);
			} else {
				SetPlatformColliderEnable(true);
				SetChildsColliderEnabled(true);
			}
		}

		/// <summary>
		/// The colliders of the attached item are turned off before base attach runs; in the open
		/// state the item is attached unchanged.
		/// </summary>
		public override bool AttachItem(BaseItem item, DepthType depthType, BaseItem.AttachType attachType, bool updatePosition) {
			if (state == State.Close) {
				item.SetAllCollidersEnabled(false);
			}
			return base.AttachItem(item, depthType, attachType, updatePosition);
		}

		public override void PackData(SimpleJSON.JSONObject obj) {
			base.PackData(obj);
			obj[AttributeName.STATE] = (int)state;
		}
	}
}
