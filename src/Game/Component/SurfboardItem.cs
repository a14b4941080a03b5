/*
 * A surfboard that refuses a placed item once it already holds a child, and accepts attachments
 * only while its rotation's z angle is exactly zero.
 */
using Game.Main.Model;
using UnityEngine;

namespace Game.Component {
	public class SurfboardItem : BaseItem {
		public SurfboardItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		public override bool CanPlacePoint (BaseItem item) {
			if (this.childItems.Count > 0) {
				return false;
			}

			return base.CanPlacePoint (item);
		}

		public override bool CanAttatchItem() {
			if (this.GetRotation().eulerAngles.z == 0) {
				return true;
			}
			return false;
		}
	}
}
