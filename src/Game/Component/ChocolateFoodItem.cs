/*
 * Turns an item into its chocolate form once an ingredient item has stayed in contact with it for
 * one second. Touch handlers reset the list of touching ingredients. The trigger callbacks add and
 * remove ingredients and start or stop a timer. LateUpdate advances that timer, then switches
 * state with a sound and two effects. The state is restored from archive data in Init and written
 * back in PackData.
 */
using Game.Main.Model;
using Game.Manager;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using Game.XH;

namespace Game.Component {
	public class ChocolateFoodItem : BaseItem {
		public enum State {
			Normal,
			ChocolateFood
		}

		State state;
		bool isMaking;
		float makeTimer;

		List<BaseItem> collItemList;

		public ChocolateFoodItem() : base() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
			SetState((State)data.state);
		}

		protected override void LateUpdate() {
			base.LateUpdate();

			// Time only counts while the item is still Normal, so a finished item never remakes.
			if (isMaking && state == State.Normal) {
				makeTimer += Time.deltaTime;

				if (makeTimer >= 1f) {
					isMaking = false;
					SetState(State.ChocolateFood);
					AudioManager.Instance.PlaySound(Const.AudioConst.EXPLODE, AudioManager.AudioType.SFX);
					EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.EXPLODE_1, transform.position + new Vector3(0, 0.8f, -0.003f), 1f);
					EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.BLINK_1, transform.position + new Vector3(0, 0.6f, -0.003f), 3f);
				}
			}
		}

		/// <summary>
		/// The early return skips the renderer toggling when nothing changes; state starts as
		/// Normal, so a saved Normal state in Init leaves the model as built.
		/// </summary>
		public void SetState(State val) {
			if (state == val)
				return;

			state = val;

			if (state == State.ChocolateFood) {
				model.GetComponent<SpriteRenderer>().enabled = false;
				model.Find("ChocolateState").SetObjectActive(true);
			} else {
				model.GetComponent<SpriteRenderer>().enabled = true;
				model.Find("ChocolateState").SetObjectActive(false);
			}
		}

		public override void TouchDown(TouchEventData touchEventData) {
			base.TouchDown(touchEventData);

			if (collItemList == null)
				collItemList = new List<BaseItem>();

			// Each new touch starts with no remembered ingredient contacts.
			collItemList.Clear();
		}

		public override void TouchUp(TouchEventData touchEventData) {
			base.TouchUp(touchEventData);

			collItemList.Clear();
			isMaking = false;
		}

		protected override void OnItemTriggerEnter(ColliderData collData) {
			base.OnItemTriggerEnter(collData);

			if (collData.item != null && collData.item.itemData.type == (int)ItemData.Type.Ingredient && !collItemList.Contains(collData.item)) {
				collItemList.Add(collData.item);

				// Only the first ingredient in the list starts the timer from zero; a second
				// overlapping ingredient does not restart it.
				if (collItemList.Count < 2) {
					isMaking = true;
					makeTimer = 0f;
				}
			}
		}

		protected override void OnItemTriggerExit(ColliderData collData) {
			base.OnItemTriggerExit(collData);

			if (collData.item != null && collData.item.itemData.type == (int)ItemData.Type.Ingredient && collItemList.Contains(collData.item)) {
				collItemList.Remove(collData.item);

				// Making stops and the timer resets only when the last tracked ingredient leaves.
				if (collItemList.Count < 1) {
					isMaking = false;
					makeTimer = 0f;
				}
			}
		}

		public override void PackData(JSONObject obj) {
			base.PackData(obj);
			obj[Const.AttributeName.STATE] = (int)state;
		}
	}
}
