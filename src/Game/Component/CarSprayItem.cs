/*
 * Spray can that recolors car panels while it is dragged over them. During a drag, each LateUpdate
 * box-casts the nozzle area for component triggers and takes the first CarColor panel of a car
 * after sorting by z. It blends that panel from its color at first contact toward the spray color
 * over three seconds. Moving off all panels or releasing the touch resets the blend, and the drag
 * particles are tinted between the spray color and white.
 */
using Game.Const;
using Game.Core;
using UnityEngine;
using Game.Main.Model;

namespace Game.Component {
	public class CarSprayItem : BaseItem {
		private Collider2D targetObject;
		private BaseItem targetItem;
		private float stayTime;

		private Color32 originalColor;
		private Color32 newColor = new Color32(255, 255, 255, 255);

		public CarSprayItem() : base() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		protected override void LateUpdate() {
			base.LateUpdate();
			if (isDrag) {
				RaycastHit2D[] results = Physics2D.BoxCastAll(transform.position + new Vector3(-1.5f, 1.17f), new Vector2(3, 0.8f), 0, Vector2.zero, 15, 1 << LayerConst.ITEM_COMPONENT);
				// Bubble sort by z ascending, so the hit with the smallest z is checked first.
				if (results.Length > 1) {
					for (int i = 0; i < results.Length - 1; i++) {
						for (int j = results.Length - 1; j > i; j--) {
							if (results[j - 1].collider.transform.position.z > results[j].collider.transform.position.z) {
								RaycastHit2D temp = results[j];
								results[j] = results[j - 1];
								results[j - 1] = temp;
							}
						}
					}
				}

				bool find = false;
				for (int i = 0; i < results.Length; i++) {
					RaycastHit2D hit2D = results[i];
					if (hit2D.collider != null) {
						// Assumes every collider on the component layer carries an
						// ItemComponentTrigger.
						ItemComponentTrigger trigger = hit2D.collider.GetComponent<ItemComponentTrigger>();
						if (trigger.type == ItemComponentTrigger.Type.CarColor && trigger.owner.itemData.scriptType == ItemScriptTypeConst.CAR) {
							// Moving onto a different panel restarts the three-second blend from
							// that panel's current color.
							if (targetObject == null || targetObject != hit2D.collider) {
								targetObject = hit2D.collider;
								targetItem = trigger.owner;
								originalColor = ((CarItem)targetItem).GetColor(hit2D.collider.transform);
								stayTime = 0;
							}
							find = true;
							break;
						}
					}
				}

				if (targetObject != null && !find) {
					targetObject = null;
					targetItem = null;
					stayTime = 0;
				}
			}

			// t is stayTime/3; after 1.5 seconds a red channel going from 200 to 0 is at 100.
			// Mathf.Lerp clamps t, so the last frame past 3 seconds lands exactly on the spray
			// color.
			if (targetItem != null && stayTime <= 3) {
				stayTime += Time.deltaTime;
				newColor.r = (byte)Mathf.Lerp(originalColor.r, itemData.color.r, stayTime / 3);
				newColor.g = (byte)Mathf.Lerp(originalColor.g, itemData.color.g, stayTime / 3);
				newColor.b = (byte)Mathf.Lerp(originalColor.b, itemData.color.b, stayTime / 3);
				((CarItem)targetItem).ChangeColor(targetObject.transform, newColor);
			}
		}

		protected override void PlayDragEffect(float z = -0.0004f) {
			base.PlayDragEffect(z);
			if (dragEfc != null) {
				ParticleSystem[] children = dragEfc.GetComponentsInChildren<ParticleSystem>();
				// Each particle system starts with colors between the spray color and white.
				ParticleSystem.MinMaxGradient gradient = new ParticleSystem.MinMaxGradient();
				gradient.colorMin = itemData.color;
				gradient.colorMax = new Color32(255, 255, 255, 255);
				gradient.mode = ParticleSystemGradientMode.TwoColors;
				for (int i = 0; i < children.Length; i++) {
					ParticleSystem.MainModule main = children[i].main;
					main.startColor = gradient;
				}
			}
		}

		public override void TouchUp(TouchEventData touchEventData) {
			targetObject = null;
			targetItem = null;
			stayTime = 0;
			base.TouchUp(touchEventData);
		}
	}
}
