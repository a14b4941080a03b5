/*
 * On a quick tap, tests whether the tap point lies on the child "Camera", which Init moves to the
 * check-area layer. If it does, and the create limit is not reached, it creates the first
 * configured item at the camera, drops it to the item's own position and plays the shutter sound.
 * Taps elsewhere on the item get only the base handling.
 */
using BasicScript.Component;
using Game.Const;
using Game.Core;
using UnityEngine;
using Game.XH;
using Game.Manager;

namespace Game.Component {
	public class CameraItem : BaseItem {
		private Transform cameraTrans;

		public CameraItem() : base() {
		}

		public override void Init(Main.Model.ItemArchiveData data) {
			base.Init(data);

			cameraTrans = model.Find("Camera");
			cameraTrans.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
		}

		public override void QuicklyTouch(Main.Model.TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			// A ray with zero direction acts as a point test at the tap position, limited to the
			// check-area layer and a distance of 15.
			RaycastHit2D[] results = Physics2D.RaycastAll(touchEventData.curPos, Vector2.zero, 15, 1 << LayerConst.ITEM_CHECK_AREA);
			for (int i = 0; i < results.Length; i++) {
				if (results[i].collider != null && results[i].collider.transform == cameraTrans) {
					if (itemData.createIds != null) {
						if (archiveData.createIndexs.Count < itemData.createAmount) {
							BaseItem item = Core.Singleton<Main.View.Scene>.Instance.CreateItem(itemData.createIds[0], cameraTrans.position);
							if (item != null) {
								AddCreateItem(item);
								item.DropDown(transform.position, false);
								Manager.AudioManager.Instance.PlaySound(AudioConst.TAKE_PHOTO);
							}
						}
					}
					// The loop stops once the camera collider is found, even when no item was
					// created.
					break;
				}
			}
		}
	}
}
