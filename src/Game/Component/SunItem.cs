/*
 * A sun/moon disc that turns the model half a turn on touch up, hides the face that ends up turned
 * away, and broadcasts the new state and a light level while it turns. It also follows the camera:
 * Init binds to the camera position event, OnDestroy unbinds, and each event moves the item across
 * the width set by InitWidth. Only a Moon state is written on save; Sun is the enum's zero value.
 */
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using SimpleJSON;
using UnityEngine;

namespace Game.Component {
	public class SunItem : BaseItem {
		public enum AnimState {
			Static, Changing
		}
		public enum State {
			Sun, Moon
		}

		private AnimState animState;
		public State state = State.Sun;
		private float startX = 3f;
		private Transform sun;
		private Transform moon;
		private bool isBrighten;
		private float percent;
		private float startAngle;
		private float moveTime;
		private float width;
		private float curAngle;
		private float targetAngle;

		public SunItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			this.sun = this.model.Find("Sun");
			this.moon = this.model.Find("Moon");

			this.state = (State)data.state;

			if (this.state == State.Moon) {
				this.model.localEulerAngles = new Vector3 (0, 0, 180);
				this.sun.gameObject.SetActive (false);
			}

			Singleton<CameraManager>.Instance.Bind("game.camera_pos_change", OnCameraPositionChange);
		}

		protected override void LateUpdate() {
			if (this.animState == AnimState.Changing) {
				moveTime += Time.deltaTime;
				// The turn lasts four seconds, and percent is clamped at 1 so the lerp lands on
				// the target. After one second of Sun to Moon, percent is 0.25, the angle is 45
				// and the light value is 0.75.
				percent = moveTime / 4f;

				if (percent >= 1f) {
					percent = 1f;
				}

				this.curAngle = Mathf.LerpAngle (this.startAngle, this.targetAngle, percent);
				this.model.localEulerAngles = new Vector3 (0, 0, this.curAngle);

				// PlayChangeAnim showed both faces, so the one turned away is hidden again once
				// the turn is done.
				if (this.curAngle >= this.targetAngle) {
					this.animState = AnimState.Static;

					if (this.state == State.Sun) {
						this.moon.gameObject.SetActive (false);
					} else {
						this.sun.gameObject.SetActive (false);
					}
				}

				if (isBrighten) {
					GlobalEventSystem.Fire (new BaseEvent ("game.change_sun_light", percent));
				} else {
					GlobalEventSystem.Fire (new BaseEvent ("game.change_sun_light", 1 - percent));
				}
			}
		}

		public void OnCameraPositionChange(BaseEvent evt) {
			this.UpdatePosition ((float)evt.Parameters);
		}

		public void InitWidth(float layerWidth) {
			// Keeps startX clear at each end. With layerWidth 20, width is 14, so UpdatePosition
			// maps percent 0 to x 3, 0.5 to x 10 and 1 to x 17.
			this.width = layerWidth - 2 * startX;
		}

		public void UpdatePosition(float percent) {
			this.transform.localPosition = new Vector3 (startX + width * percent, this.transform.localPosition.y, this.transform.localPosition.z);
		}

		public override void TriggerTouchUpEvent() {
			// Touches during a turn are ignored, so a touch can't restart an unfinished turn.
			if (this.animState == AnimState.Static) {
				this.PlayChangeAnim ();
			}
		}

		public void PlayChangeAnim() {
			this.animState = AnimState.Changing;
			this.sun.gameObject.SetActive (true);
			this.moon.gameObject.SetActive (true);

			if (this.state == State.Sun) {
				this.isBrighten = false;
				this.curAngle = 0;
				this.startAngle = this.curAngle;
				this.targetAngle = 180;
				// The state flips when the turn starts, so saving mid-turn stores the destination.
				this.state = State.Moon;

				GlobalEventSystem.Fire (new BaseEvent ("game.change_sun_state", false));
			} else {
				this.isBrighten = true;
				this.curAngle = 180;
				this.startAngle = this.curAngle;
				this.targetAngle = 360;
				this.state = State.Sun;

				GlobalEventSystem.Fire (new BaseEvent ("game.change_sun_state", true));
			}

			this.moveTime = 0;
		}

		public void OnDestroy() {
			Singleton<CameraManager>.Instance.UnBind("game.camera_pos_change", OnCameraPositionChange);
		}

		public override void PackData (JSONObject obj) {
			base.PackData (obj);

			if (this.state != State.Sun) {
				obj [Const.AttributeName.STATE] = (int)this.state;
			}
		}
	}
}
