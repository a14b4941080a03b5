/*
 * Holds two telescopes. TelescopeBItem extends or retracts on a quick touch, raising the model by
 * 0.4 and lowering its Pole child by the same amount over one second. TelescopeItem tilts its pole
 * back and forth through 15, 0 and -15 degrees, a quarter second per touch. Both ignore touches
 * while animating and save their state.
 */
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.XH;
using SimpleJSON;
using UnityEngine;

namespace Game.Component {
	public class TelescopeBItem : BaseItem {
		private enum State {
			Down, Up
		}

		private State state;
		private bool isPlayAnim;
		private float animTimer;
		private float originalY;
		private float originalPoleY;
		private float curTelescopeY;
		private float targetTelescopeY;
		private Transform pole;
		private float difY = 0.4f;

		public TelescopeBItem() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			// Base heights are read before any saved offset is applied, so SetTelescopeY offsets
			// from the authored positions.
			this.originalY = this.model.localPosition.y;
			pole = model.Find ("Pole");
			this.originalPoleY = this.pole.localPosition.y;

			this.state = (State)data.state;
			if (this.state == State.Up) {
				this.SetTelescopeY (this.difY);
			}
		}

		protected override void LateUpdate() {
			base.LateUpdate();

			if (this.isPlayAnim) {
				this.animTimer += Time.deltaTime;
				// animTimer is used directly as the lerp factor, so the move takes one second.
				this.SetTelescopeY (Mathf.Lerp(this.curTelescopeY, this.targetTelescopeY, this.animTimer));

				if (this.animTimer >= 1f) {
					this.isPlayAnim = false;
					this.animTimer = 0f;
				}
			}
		}

		private void SetTelescopeY(float val) {
			// Pole is a child of the model, so lowering it by the same amount keeps it at its old
			// height while the tube rises, when the model is unscaled.
			this.model.SetLocalY(this.originalY + val);
			this.pole.SetLocalY(this.originalPoleY - val);
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);
			if (this.isPlayAnim) {
				return;
			}
			this.isPlayAnim = true;
			this.animTimer = 0;

			if (this.state == State.Down) {
				this.state = State.Up;
				this.curTelescopeY = 0;
				this.targetTelescopeY = this.difY;
			} else {
				this.state = State.Down;
				this.curTelescopeY = this.difY;
				this.targetTelescopeY = 0;
			}

			Singleton<AudioManager>.Instance.PlaySound ("sound_telescope_1");
		}

		public override void PackData (JSONObject obj) {
			base.PackData (obj);
			obj [Const.AttributeName.STATE] = (int)this.state;
		}
	}

	public class TelescopeItem : BaseItem {
		private int state;
		private bool turnDown;
		private bool isPlayAnim;
		private float curVal;
		private float originalVal;
		private float targetVal;
		private float timer;
		private Transform pole;
		private int[] angles = new int[] { 15, 0, -15 };

		public TelescopeItem() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			this.pole = this.model.Find ("Pole");
			// intParam1 saves the travel direction so the back-and-forth order resumes where it
			// left off.
			this.turnDown = data.intParam1 == 1;
			this.SetState (data.state);
		}

		protected override void LateUpdate() {
			base.LateUpdate();

			if (this.isPlayAnim) {
				// Four times deltaTime makes each tilt take a quarter second.
				this.timer += Time.deltaTime * 4f;
				this.curVal = Mathf.LerpAngle (this.originalVal, this.targetVal, this.timer);
				this.pole.SetLocalRotationZ (this.curVal);

				if (this.timer >= 1f) {
					this.originalVal = 0;
					this.targetTiltAngle = 0;
					this.isPlayAnim = false;
				}
			}
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			if (!this.isPlayAnim) {
				this.isPlayAnim = true;
				this.timer = 0;
				this.originalVal = this.angles [this.state];

				// The index walks 0, 1, 2, reverses past the end to 1, 0, then runs forward again
				// to 1 below 0. This gives angles 15, 0, -15, 0, 15 and so on.
				if (this.turnDown) {
					this.state--;
					if (this.state < 0) {
						this.turnDown = false;
						this.state = 1;
					}
				} else {
					this.state++;
					if (this.state >= this.angles.Length) {
						this.turnDown = true;
						this.state = this.angles.Length - 2;
					}
				}

				this.targetVal = this.angles [this.state];
			}
		}

		public void SetState(int val) {
			this.state = val;
			// An index at or past the end of the table falls back to 0.
			if (this.state >= this.angles.Length) {
				this.state = 0;
			}
			this.pole.SetLocalRotationZ (this.angles [this.state]);
		}

		public override void PackData (JSONObject obj) {
			base.PackData (obj);
			obj [Const.AttributeName.INT_PARAM_1] = this.turnDown ? 1 : 0;
			obj [Const.AttributeName.STATE] = this.state;
		}
	}
}
