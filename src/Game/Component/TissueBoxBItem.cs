/*
 * A tissue box that, on each quick touch, drops a random item from its create list at the
 * CreatePoint child, with an explosion sound and effect. It stops once the number of recorded
 * created items reaches the create amount. The Tissue child shows only while more can be created.
 * This is checked on load, after each creation and whenever RemoveCreateItem runs.
 */
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using System;
using UnityEngine;

namespace Game.Component {
	public class TissueBoxBItem : BaseItem {
		private GameObject tissue;

		public TissueBoxBItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			this.tissue = this.model.Find("Tissue").gameObject;

			this.CheckState ();
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			if (itemData.createIds != null && this.archiveData.createIndexs.Count < itemData.createAmount) {
				Transform t = this.model.Find ("CreatePoint");
				BaseItem item = Singleton<Scene>.Instance.CreateItem (itemData.createIds [UnityEngine.Random.Range (0, itemData.createIds.Length)], 
					t.position, 0);
				if (item != null) {
					this.AddCreateItem (item);

					item.DropDown (t.position, true);

					this.CheckState ();

					Singleton<AudioManager>.Instance.PlaySound (AudioConst.EXPLODE);

					Singleton<EffectManager>.Instance.ShowEffect (PathConst.EFFECT + EffectConst.EXPLODE_1, item.transform.position + new Vector3 (0, 0.4f, -0.001f), 2f);
				}
			}
		}

		public override void RemoveCreateItem(BaseItem item) {
			base.RemoveCreateItem (item);

			this.CheckState ();
		}

		private void CheckState() {
			if (this.archiveData.createIndexs.Count < itemData.createAmount) {
				this.tissue.SetActive (true);
			} else {
				this.tissue.SetActive (false);
			}
		}
	}
}
