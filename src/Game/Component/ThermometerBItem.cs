/*
 * A thermometer whose liquid level is a shader fill value between 0 and 1. A quick touch plays a
 * button sound and, if idle, starts a two-second wobble. During it the level moves at half a unit
 * per second and reverses after random spells of 0.3 to 0.6 seconds or on reaching either end.
 */
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using SimpleJSON;
using UnityEngine;

namespace Game.Component {
	public class ThermometerBItem : BaseItem {
		private enum Anim {
			Static, Change
		}

		protected SpriteRenderer waterSprite;
		public float fillAmount;
		private Anim anim;
		private float changeTimer;
		private float animTimer;
		private bool isAdd;

		public ThermometerBItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init (data);

			this.waterSprite = this.model.Find("WaterFill").GetComponent<SpriteRenderer>();

			float textureHeight = this.waterSprite.sprite.texture.height;
			Rect textureRect = this.waterSprite.sprite.textureRect;
			// Maps the sprite's vertical range inside its texture for the shader. A
			// 1024-pixel-high texture with the sprite spanning 256 to 512 gives start 0.25 and
			// total 0.25.
			float start = textureRect.yMin / textureHeight;
			float end = textureRect.yMax / textureHeight;
			float total = end - start;

			this.waterSprite.material.SetFloat ("_StartY", start);
			this.waterSprite.material.SetFloat ("_TotalY", total);

			// Saved values are centred on 0.5: a stored 0 loads as half full, and PackData
			// subtracts the 0.5 again.
			SetFillAmount (data.floatParam1 + 0.5f);
		}

		protected override void LateUpdate() {
			base.LateUpdate();

			if (this.anim == Anim.Change) {
				if (this.animTimer < 2f) {
					this.animTimer += Time.deltaTime;
					if (this.changeTimer > 0f) {
						this.changeTimer -= Time.deltaTime;

						if (isAdd) {
							SetFillAmount (this.fillAmount + Time.deltaTime / 2f);
						} else {
							SetFillAmount (this.fillAmount - Time.deltaTime / 2f);
						}

						// SetFillAmount clamps to 0 and 1, so the exact comparison catches
						// reaching an end.
						if (this.changeTimer <= 0f || this.fillAmount == 1f || this.fillAmount == 0f) {
							this.changeTimer = UnityEngine.Random.Range (0.3f, 0.6f);
							this.isAdd = !this.isAdd;
						}
					}
					if (this.animTimer >= 2f) {
						this.anim = Anim.Static;
						this.animTimer = 0;
					}
				}
			}
		}
			
		protected void SetFillAmount(float val) {
			if (val > 1) {
				val = 1;
			} else if (val < 0) {
				val = 0;
			}
			this.fillAmount = val;
			this.waterSprite.material.SetFloat ("_Fill", this.fillAmount);
		}

		public override void PackData (JSONObject obj) {
			base.PackData (obj);
			obj [Const.AttributeName.FLOAT_PARAM_1] = this.fillAmount - 0.5f;
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			Singleton<AudioManager>.Instance.PlaySound (Const.AudioConst.BTN_1);

			if (this.anim != Anim.Static) {
				return;
			}

			this.anim = Anim.Change;
			this.animTimer = 0;
			this.changeTimer = UnityEngine.Random.Range (0.3f, 0.6f);
			this.isAdd = UnityEngine.Random.Range (0, 2) == 0;
		}
	}
}
