/*
 * Car wash brush: its Brush children slide between a lowered and a raised height, and their balls
 * spin while rolling. A tap, accepted only when no rise or fall is running, steps Down → UpStatic
 * → UpRoll → Down. LateUpdate speeds the spin up to MAX_SPEED. When lowering, it first slows the
 * spin to zero and only then moves the brushes down; once they are down it shrinks the collider
 * and checks for a car under the wash area. Init restores a saved state at once without animation,
 * and only states other than Down are saved.
 */
using System.Collections.Generic;
using BasicScript.Component;
using Game.Const;
using Game.Core;
using UnityEngine;
using Game.XH;

namespace Game.Component {
	public class CarBrushItem : BaseItem {
		/// <summary>
		/// UpStatic is raised and still; UpRoll is raised and spinning.
		/// </summary>
		public enum State {
			Down,
			UpStatic,
			UpRoll
		}

		/// <summary>
		/// Height animation only; Static means the brushes are not moving up or down.
		/// </summary>
		public enum Anim {
			Static,
			Up,
			Down
		}

		/// <summary>
		/// Local y of the brushes when lowered and raised, then spin speed and acceleration in
		/// degrees per second.
		/// </summary>
		private float DOWN_Y = -4;
		private float UP_Y = 0.2f;
		private float MAX_SPEED = 180;
		private float ACCELERATION = 90;

		private List<Transform> brushes;
		private float curY;

		private List<Transform> balls = new List<Transform>();
		private float ballAngle;
		private float speed;

		private Anim animState;
		private State state;

		private Transform bubbleEfc;

		public CarBrushItem() : base() {
		}

		public override void Init(Main.Model.ItemArchiveData data) {
			base.Init(data);

			int count = model.childCount;
			brushes = new List<Transform>();
			for (int i = 0; i < count; i++) {
				Transform child = model.GetChild(i);
				if (child.name.Equals("Brush")) {
					InitBrushZ(child);
					brushes.Add(child);
				}
			}

			SetState((State)data.state);
		}

		protected override void LateUpdate() {
			if (state == State.UpRoll) {
				if (speed < MAX_SPEED) {
					// At 90 degrees per second squared, going from 0 to the 180 cap takes two
					// seconds.
					speed += ACCELERATION * Time.deltaTime;
					if (speed > MAX_SPEED) {
						speed = MAX_SPEED;
					}
				}
				ballAngle += Time.deltaTime * speed;
				SetBallsRotation(ballAngle);
			}

			if (animState == Anim.Static) {
				return;
			}

			if (animState == Anim.Up) {
				// Rises 4 units per second, so going from -4 to 0.2 takes about 1.05 seconds.
				curY += Time.deltaTime * 4;
				if (curY >= UP_Y) {
					SetBrushesY(UP_Y);
					animState = Anim.Static;
				} else {
					SetBrushesY(curY);
				}
			} else if (animState == Anim.Down) {
				// The brushes stay raised until the spin reaches zero. The audio is removed only
				// on the frame the speed drops below zero.
				if (speed > 0) {
					speed -= ACCELERATION * Time.deltaTime;
					if (speed < 0) {
						speed = 0;
						RemoveAudioPlayer();
					}
					ballAngle += Time.deltaTime * speed;
					SetBallsRotation(ballAngle);
				} else {
					curY -= Time.deltaTime * 4;
					if (curY <= DOWN_Y) {
						SetBrushesY(DOWN_Y);
						animState = Anim.Static;
						// Fully lowered: the collider shrinks to the short base strip before the
						// car check runs.
						SetModelCollSize(0);
						this.CheckCarIsClean();
					} else {
						SetBrushesY(curY);
					}
				}
			}
		}

		private void CheckCarIsClean() {
			// Box centred at offset (-0.34, 2.65), size 5.325 by 4.29, on the item layer. Every
			// hit whose parent holds a BaseItem of script type CAR gets a blink sound and effect.
			RaycastHit2D[] results = Physics2D.BoxCastAll(transform.position + new Vector3(-0.34f, 2.65f), new Vector2(5.325f, 4.29f), 0, Vector2.zero, 15, 1 << LayerConst.ITEM);
			for (int i = 0; i < results.Length; i++) {
				if (results[i].collider != null) {
					BaseItem item = results[i].collider.transform.parent.GetComponent<BaseItem>();
					if (item != null && item.itemData.scriptType == ItemScriptTypeConst.CAR) {
						Manager.AudioManager.Instance.PlaySound(AudioConst.BLINK);
						Manager.EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, item.transform.position + new Vector3(0, 1.5f, -0.0004f), 3);
					}
				}
			}
		}

		/// <summary>
		/// Applies a state at once, with no animation. Both raised states set the brushes to UP_Y
		/// and the tall collider; UpRoll also starts the bubbles. speed starts at 0, so a restored
		/// UpRoll speeds up in LateUpdate.
		/// </summary>
		private void SetState(State val) {
			state = val;
			if (state == State.Down) {
				SetBrushesY(DOWN_Y);
				SetModelCollSize(0);
			} else {
				if (state == State.UpRoll) {
					PlayBubbleEffect();
				}

				SetBrushesY(UP_Y);
				SetModelCollSize(1);
			}
		}

		private void SetBrushesY(float y) {
			for (int i = 0; i < brushes.Count; i++) {
				Transform brush = brushes[i];
				brush.SetLocalY(y);
			}
		}

		private void SetBallsRotation(float angle) {
			for (int i = 0; i < balls.Count; i++) {
				balls[i].eulerAngles = new Vector3(0, 0, angle);
			}
		}

		/// <summary>
		/// The bubble effect is spawned from the pool once, under child "Efc", and then reused;
		/// later calls only turn its looping on. Nothing happens when dragEfc is empty.
		/// </summary>
		private void PlayBubbleEffect() {
			if (!string.IsNullOrEmpty(itemData.dragEfc)) {
				if (bubbleEfc == null) {
					Transform efcRoot = model.Find("Efc");
					if (efcRoot != null) {
						// Offset of -0.00025 in local z.
						efcRoot.SetLocalZ(-0.25f / 1000);
						bubbleEfc = Manager.GamePoolManager.Instance.Spawn(PathConst.EFFECT + itemData.dragEfc);
						if (bubbleEfc != null) {
							bubbleEfc.SetParent(efcRoot);
							bubbleEfc.localPosition = Vector3.zero;
							bubbleEfc.localScale = Vector3.one;
						}
					}
				}
				SetEffectLoop(bubbleEfc, true);
			}
		}

		private void StopBubbleEffect() {
			SetEffectLoop(bubbleEfc, false);
		}

		public override void QuicklyTouch(Main.Model.TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			// Taps are ignored while the brushes are rising or lowering.
			if (animState == Anim.Static) {
				if (state == State.Down) {
					animState = Anim.Up;
					state = State.UpStatic;
					// Starts the rise from the lowered height; state is already UpStatic while it
					// rises.
					curY = DOWN_Y;
					SetModelCollSize(1);
					Manager.AudioManager.Instance.PlayAudio(AudioConst.CAR_BRUSH_1, false, GetAudioPlayer());
				} else if (state == State.UpStatic) {
					state = State.UpRoll;
					PlayBubbleEffect();
					Manager.AudioManager.Instance.PlayAudio(AudioConst.CAR_BRUSH_2, true, GetAudioPlayer());
				} else if (state == State.UpRoll) {
					animState = Anim.Down;
					state = State.Down;
					curY = UP_Y;
					StopBubbleEffect();
				}
			}
		}

		/// <summary>
		/// Type 1 is the tall box covering the raised brushes; any other value gives the short
		/// strip at the base.
		/// </summary>
		private void SetModelCollSize(int type) {
			if (type == 1) {
				coll.offset = new Vector2(-0.34f, 2.57f);
				coll.size = new Vector2(5.89f, 4.8f);
			} else {
				coll.offset = new Vector2(-0.34f, 0.57f);
				coll.size = new Vector2(5.89f, 0.81f);
			}
		}

		/// <summary>
		/// Child i gets local z -(i+1)·1e-5 and the brush gets +(count+1)·1e-5. For 3 balls that is
		/// -1e-5, -2e-5, -3e-5 and +4e-5 for the brush. Balls from every brush collect into one
		/// shared list.
		/// </summary>
		private void InitBrushZ(Transform brush) {
			int count = brush.childCount;
			for (int i = count - 1; i >= 0; i--) {
				Transform child = brush.GetChild(i);
				child.SetLocalZ((i + 1) * -1e-05f);
				balls.Add(child);
			}
			brush.SetLocalZ((count + 1) * 1e-05f);
		}

		/// <summary>
		/// Down is left out of the saved data; it is the state used when STATE is absent.
		/// </summary>
		public override void PackData(SimpleJSON.JSONObject obj) {
			base.PackData(obj);
			if (state != State.Down) {
				obj[AttributeName.STATE] = (int)state;
			}
		}
	}
}
