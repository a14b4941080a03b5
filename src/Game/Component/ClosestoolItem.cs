/*
 * Adds a lid to a trash-can item: each quick tap flips it between Close and Open, swaps the
 * matching child and refits the collider. Items can be destroyed by it only while it is open.
 * LateUpdate runs without calling the base update and only plays a squash-and-stretch shake while
 * the inherited anim is Shake.
 */
using Game.Main.Model;
using Game.Manager;
using SimpleJSON;
using UnityEngine;
using Game.XH;
using Game.Const;

namespace Game.Component {
	public class ClosestoolItem : TrashcanItem {
		public enum State {
			Close,
			Open
		}

		State state;

		public ClosestoolItem() : base() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			SetState((State)data.state);
		}

		protected override void LateUpdate() {
			if (anim == Anim.Static)
				return;

			if (anim == Anim.Shake) {
				animTimer += Time.deltaTime;

				// The shake has two halves of 0.1 s each, going out to 1.1 wide by 0.9 tall and
				// back; e.g. at 0.05 s the scale is 1.05 by 0.95. After 0.2 s it snaps to 1 and
				// returns to Static.
				if (animTimer <= 0.1f)
					model.SetLocalScaleXY(Mathf.Lerp(1f, 1.1f, animTimer * 10f), Mathf.Lerp(1f, 0.9f, animTimer * 10f));
				else if (animTimer <= 0.2f)
					model.SetLocalScaleXY(Mathf.Lerp(1.1f, 1f, (animTimer - 0.1f) * 10f), Mathf.Lerp(0.9f, 1f, (animTimer - 0.1f) * 10f));
				else {
					model.SetLocalScaleXY(1f, 1f);
					anim = Anim.Static;
				}
			}
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			// Base tap handling is not called here, and the sound plays on every tap.
			if (state == State.Close)
				SetState(State.Open);
			else if (state == State.Open)
				SetState(State.Close);

			AudioManager.Instance.PlaySound(AudioConst.CLOSESTOOL_OPEN_CLOSE, AudioManager.AudioType.SFX);
		}

		void SetState(State val) {
			if (state == val)
				return;

			state = val;

			Transform hideTrans = null;
			Transform showTrans = null;

			if (state == State.Close) {
				hideTrans = model.Find("Open");
				showTrans = model.Find("Close");
			} else if (state == State.Open) {
				hideTrans = model.Find("Close");
				showTrans = model.Find("Open");
			}

			if (hideTrans != null && showTrans != null) {
				hideTrans.SetObjectActive(false);
				showTrans.SetObjectActive(true);

				BoxCollider2D c = showTrans.GetComponent<BoxCollider2D>();
				// The offset is shifted by the child's local position so the item collider lines
				// up with the shown child's box.
				coll.offset = c.offset + (Vector2)showTrans.localPosition;
				coll.size = c.size;
			}
		}

		public override bool CanDestroyItem(BaseItem item) {
			// A closed lid blocks destruction whatever the base rules allow.
			return state == State.Open && base.CanDestroyItem(item);
		}

		public override void PackData(JSONObject obj) {
			base.PackData(obj);
			obj[AttributeName.STATE] = (int)state;
		}
	}
}
