/*
 * A two-state suitcase. Each quick touch flips it between closed and open, playing the first click
 * sound on opening and the second on closing when those sounds exist. SetState shows the Open or
 * Close child, the front mask and any platforms to match. It also swaps the model's collider size
 * and offset with those of the CloseColl collider. PackData saves the state as an int, which Init
 * reads back.
 */
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using SimpleJSON;
using UnityEngine;

namespace Game.Component {
	public class SuitcaseItem : BaseItem {
		public enum State {
			Close, Open
		}

		private State state;

		public SuitcaseItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			// The state field starts as Close, so a saved Close state returns early in SetState
			// and leaves the children and colliders as authored.
			this.SetState((State)data.state);
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			if (this.state == State.Close) {
				if (this.itemData.clickSound != null && this.itemData.clickSound.Length > 0) {
					Singleton<AudioManager>.Instance.PlaySound (this.itemData.clickSound [0]);
				}

				this.SetState(State.Open);
			} else {
				if (this.itemData.clickSound != null && this.itemData.clickSound.Length > 1) {
					Singleton<AudioManager>.Instance.PlaySound (this.itemData.clickSound [1]);
				}

				this.SetState(State.Close);
			}
		}

		private void SetState(State val) {
			// Returning on an unchanged state keeps each collider swap paired with a real
			// transition, since a second swap would put the collider back.
			if (this.state == val) {
				return;
			}
			this.state = val;

			XHTransform.SetObjectActive(this.model.Find("Open"), this.state == State.Open);
			XHTransform.SetObjectActive(this.frontMask, this.state == State.Open);
			XHTransform.SetObjectActive(this.model.Find("Close"), this.state == State.Close);

			if (this.platforms != null) {
				for (int i = 0; i < this.platforms.Count; i++) {
					this.platforms[i].gameObject.SetActive(this.state == State.Open);
				}
			}

			this.ChangeBoxColl(this.model.GetComponent<BoxCollider2D>(), this.model.Find("CloseColl").GetComponent<BoxCollider2D>());
		}
			
		private void ChangeBoxColl(BoxCollider2D coll, BoxCollider2D target) {
			Vector2 offset = coll.offset;
			Vector2 size = coll.size;
			coll.offset = target.offset;
			coll.size = target.size;
			target.offset = offset;
			target.size = size;
		}

		public override void PackData (JSONObject obj) {
			base.PackData (obj);
			obj [AttributeName.STATE] = (int)this.state;
		}
	}
}
