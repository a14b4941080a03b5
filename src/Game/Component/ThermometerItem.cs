/*
 * A digital thermometer that reads a character. Touching a character's mouth, body, face, head or
 * hand trigger records that trigger, and the first one shows a random starting temperature. While
 * any stay recorded, the reading drifts by -1, 0 or +1 every 0.2 seconds within 36 to 42. The
 * reading is drawn as two digit sprites and saved in the state field.
 */
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.XH;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using BasicScript.Component;

namespace Game.Component {
	public class ThermometerItem : BaseItem {
		private int MIN_TEMPATURE = 36;
		private int MAX_TEMPATURE = 42;
		private int temprature;
		private float timer;
		private List<ItemComponentTrigger> targetItems = new List<ItemComponentTrigger>();
		private Transform numTrans;
		private SpriteRenderer[] numRenders;
		private SpriteAssets spriteAssets;

		public ThermometerItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			this.spriteAssets = this.model.GetComponent<SpriteAssets>();
			numTrans = this.model.Find("Num");
			this.numTrans.SetLocalZ (-0.00001f);
			// A saved state of 0 leaves the digits as authored.
			if (data.state != 0) {
				this.SetNumber (data.state, this.numTrans);
			}
		}

		protected override void LateUpdate() {
			base.LateUpdate();
			if (this.targetItems.Count > 0) {
				this.timer += Time.deltaTime;
				if (this.timer > 0.2f) {
					this.timer = 0;
					// The integer Range excludes its upper bound, so each step is -1, 0 or 1.
					this.SetNumber (Mathf.Clamp (this.temprature + UnityEngine.Random.Range (-1, 2), MIN_TEMPATURE, MAX_TEMPATURE), this.numTrans);
				}
			}
		}

		protected override void OnItemCompTriggerEnter(ColliderData collData) {
			base.OnItemCompTriggerEnter(collData);
			if (collData.item != null && collData.item.itemData.scriptType == ItemScriptTypeConst.CHARACTER && 
				(collData.trigger.type == ItemComponentTrigger.Type.Mouth || 
				collData.trigger.type == ItemComponentTrigger.Type.Body ||
				collData.trigger.type == ItemComponentTrigger.Type.Face||
				collData.trigger.type == ItemComponentTrigger.Type.Head ||
				collData.trigger.type == ItemComponentTrigger.Type.LeftHand ||
				collData.trigger.type == ItemComponentTrigger.Type.RightHand)) {
				if (!this.targetItems.Contains(collData.trigger)) {
					this.targetItems.Add(collData.trigger);
					// Only the first contact rerolls the reading; further triggers keep the
					// current one.
					if (this.targetItems.Count == 1) {
						this.ResetTemperature();
					}
				}
			}
		}

		protected override void OnItemCompTriggerExit(ColliderData collData) {
			base.OnItemCompTriggerExit(collData);

			this.targetItems.Remove(collData.trigger);
		}

		public override void TouchUp(TouchEventData touchEventData) {
			base.TouchUp (touchEventData);

			this.targetItems.Clear ();
		}

		private void ResetTemperature() {
			this.timer = 0;
			// The integer Range excludes 42 here, so a fresh reading is 36 to 41; only drift can
			// reach 42.
			this.temprature = Random.Range (MIN_TEMPATURE, MAX_TEMPATURE);
			this.SetNumber (this.temprature, this.numTrans);
		}

		public void SetNumber(int num, Transform numTrans) {
			this.temprature = num;
			string[] strs = new string[2];
			// Pads single digits with a leading zero; for 100 or more only the first two digits
			// show.
			if (num < 10) {
				strs [0] = "0";
				strs [1] = num.ToString ();
			} else {
				strs [0] = num.ToString ().Substring (0, 1);
				strs [1] = num.ToString ().Substring (1, 1);
			}

			// Digit renderers are cached on first use, so the numTrans argument matters only on
			// that call.
			if (this.numRenders == null) {
				this.numRenders = new SpriteRenderer[2];
				this.numRenders [0] = numTrans.Find ("0").GetComponent<SpriteRenderer> ();
				this.numRenders [1] = numTrans.Find ("1").GetComponent<SpriteRenderer> ();
			}

			for (int i = 0; i < strs.Length; i++) {
				numRenders [i].sprite = this.spriteAssets.GetSprite (strs [i]);
			}
		}

		public override void PackData (JSONObject obj) {
			base.PackData (obj);
			obj [AttributeName.STATE] = this.temprature;
		}
	}
}
