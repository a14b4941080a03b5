/*
 * Toggles an item between two frame-animation poses on each quick tap, playing forward to reach B
 * and reversed to return to A, and saves the pose as state 1 or 0.
 */
using BasicScript.Component;
using Game.Main.Model;
using SimpleJSON;
using UnityEngine;
using Game.XH;
using Game.Const;

namespace Game.Component {
	public class ClickAnimChangerItem : BaseItem {
		public enum State {
			A,
			B
		}

		FrameAnimation frameAnim;
		State state;

		public ClickAnimChangerItem() : base() {

		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			frameAnim = model.GetComponent<FrameAnimation>();

			// A saved state of 1 jumps straight to the last frame without playing; any other value
			// stays in A.
			if (data.state == 1) {
				state = State.B;
				frameAnim.GotoLastFrame();
			}
		}

		/// <summary>
		/// Left empty so the base tap plays no click sound; QuicklyTouch plays it only when a
		/// toggle starts.
		/// </summary>
		public override void PlayQuicklyClickSound() {

		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			// Taps during playback are ignored, so the state cannot flip mid-animation.
			if (frameAnim != null && !frameAnim.isPlaying) {
				base.PlayQuicklyClickSound();

				if (state == State.A) {
					state = State.B;
					frameAnim.Play();
				} else {
					state = State.A;
					frameAnim.PlayReversed();
				}
			}
		}

		public override void PackData(JSONObject obj) {
			base.PackData(obj);
			obj[AttributeName.STATE] = (int)state;
		}
	}
}
