/*
 * Opens and closes an item on quick taps, either by swapping its Open and Close children or, when
 * the model has a FrameAnimation, by playing it forward or reversed. While an animation runs, anim
 * holds the target and taps are ignored. LateUpdate commits the new state once playback stops.
 * SetState also refits the item's collider to the box collider on the Open or Close child.
 */
using BasicScript.Component;
using Game.Manager;
using Game.Core;
using SimpleJSON;
using UnityEngine;
using Game.XH;
using Game.Main.Model;
using Game.Const;

namespace Game.Component {
	public class ClickChangerItem : BaseItem {
		public enum Anim {
			Static,
			Open,
			Close
		}

		public enum State {
			Close,
			Open,
		}

		State state;
		Transform open;
		Transform close;
		FrameAnimation frameAnim;
		Anim anim;

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			state = (State)data.state;

			frameAnim = model.GetComponent<FrameAnimation>();

			open = model.Find("Open");
			close = model.Find("Close");

			SetState(state);
		}

		protected override void LateUpdate() {
			base.LateUpdate();

			// The state is committed only after playback finishes, so state keeps the old value
			// during the animation.
			if (anim != Anim.Static && frameAnim != null && !frameAnim.isPlaying) {
				if (anim == Anim.Open) {
					anim = Anim.Static;
					SetState(State.Open);
				} else if (anim == Anim.Close) {
					anim = Anim.Static;
					SetState(State.Close);
				}
			}
		}

		void SetState(State val) {
			state = val;

			if (state == State.Open) {
				BoxCollider2D c = open.GetComponent<BoxCollider2D>();
				// The child's box offset is relative to the child, so its local position is added;
				// e.g. a child at (0, 0.5) with offset (0, 0.1) gives (0, 0.6).
				coll.offset = c.offset + (Vector2)c.transform.localPosition;
				coll.size = c.size;

				if (frameAnim == null) {
					open.gameObject.SetActive(true);
					close.gameObject.SetActive(false);
				} else {
					// With an animation, the frame shown replaces the child swap: the last frame
					// is the open pose and the first frame is the closed one.
					frameAnim.GotoLastFrame();
				}
			} else {
				BoxCollider2D c = close.GetComponent<BoxCollider2D>();
				coll.offset = c.offset + (Vector2)c.transform.localPosition;
				coll.size = c.size;

				if (frameAnim == null) {
					open.gameObject.SetActive(false);
					close.gameObject.SetActive(true);
				} else {
					frameAnim.GotoFirstFrame();
				}
			}
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			if (anim != Anim.Static)
				return;

			if (state == State.Close) {
				// This runs before the state changes, so sound 0 plays when opening from Close and
				// sound 1 when closing.
				PlayOCSound();

				if (frameAnim != null) {
					anim = Anim.Open;
					frameAnim.Play();
				} else {
					SetState(State.Open);
				}
			} else {
				PlayOCSound();

				if (frameAnim != null) {
					anim = Anim.Close;
					frameAnim.PlayReversed();
				} else {
					SetState(State.Close);
				}
			}
		}

		void PlayOCSound() {
			// Plays only when exactly two sounds are configured; otherwise the tap is silent.
			if (itemData.quicklyClickSound != null && itemData.quicklyClickSound.Length == 2) {
				if (state == State.Close) {
					AudioManager.Instance.PlaySound(itemData.quicklyClickSound[0], AudioManager.AudioType.SFX);
				} else {
					AudioManager.Instance.PlaySound(itemData.quicklyClickSound[1], AudioManager.AudioType.SFX);
				}
			}
		}

		public override void PlayQuicklyClickSound() {

		}

		public override void PackData(JSONObject obj) {
			base.PackData(obj);
			// Only the Open state is written; a closed item stores no state entry.
			if (state != State.Close)
				obj[AttributeName.STATE] = (int)state;
		}
	}
}
