/*
 * Car with recolorable body panels and swappable tyres. Init finds Color1 (required), optional
 * Color2 and Color3 under frontMask, and Body with LeftTyre and RightTyre. It puts each of these
 * on the component layer with an ItemComponentTrigger, then applies the saved colors and tyre ids.
 * Spray tools read and write panel colors through GetColor and ChangeColor. ChangeTyre throws out
 * the fitted tyre as a new item and shows the new tyre sprite. Dragging spins both tyres and plays
 * a looping engine sound, and PackData saves the tyre ids and the first sprite color of each panel
 * group.
 */
using Game.Const;
using Game.Core;
using UnityEngine;
using Game.Main.Model;
using BasicScript.Component;
using Game.Main.View;
using Game.XH;
using Game.Manager;

namespace Game.Component {
	public class CarItem : BaseItem {
		private Transform color1;
		private Transform color2;

		/// <summary>
		/// Renderers of each panel group are colored together; the first element stands for the
		/// group's color when read or saved.
		/// </summary>
		private SpriteRenderer[] color1s;
		private SpriteRenderer[] color2s;

		private int leftTyreId;
		private int rightTyreId;
		private Transform leftTyre;
		private Transform rightTyre;

		private SpriteAssets tyreAssets;

		/// <summary>
		/// Tyre spin in degrees per second while dragged.
		/// </summary>
		private float SPEED = 360;
		private float angle;

		public CarItem() : base() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			color1 = frontMask.Find("Color1");
			color1s = InitColor(color1);
			InitComponentTrigger(color1.gameObject, ItemComponentTrigger.Type.CarColor);
			SetColor1(data.bodyColor);

			color2 = frontMask.Find("Color2");
			if (color2 != null) {
				color2s = InitColor(color2);
				InitComponentTrigger(color2.gameObject, ItemComponentTrigger.Type.CarColor);
				SetColor2(data.color);

				Transform color3 = frontMask.Find("Color3");
				if (color3 != null) {
					InitComponentTrigger(color3.gameObject, ItemComponentTrigger.Type.CarColor);
				}
				// Pushes Color2 slightly forward in local z.
				color2.SetLocalZ(-1e-05f);
			}

			Transform body = frontMask.Find("Body");
			int count = body.childCount;
			for (int i = 0; i < count; i++) {
				Transform child = body.GetChild(i);
				// Scales each child's authored local z by 1e-5, so authored z 3 becomes 0.00003.
				// This keeps the layering order while making the depth nearly flat.
				child.SetLocalZ(1e-05f * child.localPosition.z);
			}

			tyreAssets = model.GetComponent<BasicScript.Component.SpriteAssets>();
			leftTyre = body.Find("LeftTyre");
			rightTyre = body.Find("RightTyre");
			InitComponentTrigger(leftTyre.gameObject, ItemComponentTrigger.Type.LeftTyre);
			InitComponentTrigger(rightTyre.gameObject, ItemComponentTrigger.Type.RightTyre);
			SetLeftTyre(data.intParam1);
			SetRightTyre(data.intParam2);
		}

		private SpriteRenderer[] InitColor(Transform color) {
			if (color == null) {
				return null;
			}
			int count = color.childCount;
			SpriteRenderer[] result = new SpriteRenderer[count];
			for (int i = 0; i < count; i++) {
				Transform child = color.GetChild(i);
				child.SetLocalZ(1e-05f * child.localPosition.z);
				result[i] = child.GetComponent<SpriteRenderer>();
			}
			return result;
		}

		/// <summary>
		/// If item data exists for the tyre fitted on that side, it is spawned at the tyre and
		/// dropped to just above the car's y with explosion effects. The side is always set to the
		/// new id afterwards, and the embed sound always plays.
		/// </summary>
		public void ChangeTyre(bool isLeft, int id) {
			ItemData itemData;
			if (isLeft) {
				itemData = SceneModel.Instance.GetItemDataByTyreId(leftTyreId);
			} else {
				itemData = SceneModel.Instance.GetItemDataByTyreId(rightTyreId);
			}

			if (itemData != null) {
				AudioManager.Instance.PlaySound(AudioConst.EXPLODE);
				BaseItem item;
				Vector3 itemPos;
				if (isLeft) {
					// Placed 0.01 above the car's y; the drop target adds another 0.01.
					itemPos = new Vector3(leftTyre.position.x, transform.position.y + 0.01f, transform.position.z);
					item = Scene.Instance.CreateItem(itemData.id, leftTyre.position);
				} else {
					itemPos = new Vector3(rightTyre.position.x, transform.position.y + 0.01f, transform.position.z);
					item = Scene.Instance.CreateItem(itemData.id, rightTyre.position);
				}
				item.DropDown(itemPos + new Vector3(0, 0.01f), false);
				Manager.EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, itemPos + new Vector3(0, 0.5f, -0.0004f), 1);
				Manager.EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, itemPos + new Vector3(0, 0.5f, -0.0004f), 3);
			}

			if (isLeft) {
				SetLeftTyre(id);
			} else {
				SetRightTyre(id);
			}
			AudioManager.Instance.PlaySound(AudioConst.EMBED);
		}

		public override void TouchDown(TouchEventData touchEventData) {
			base.TouchDown(touchEventData);
		}

		protected override void PlayDragSound() {
			// A model name containing "1" picks the first car sound; any other name picks the
			// second.
			if(itemData.model.Contains("1")) {
				AudioManager.Instance.PlayAudio(AudioConst.CAR_1, true, GetAudioPlayer());
			} else {
				AudioManager.Instance.PlayAudio(AudioConst.CAR_2, true, GetAudioPlayer());
			}
		}

		protected override void StopDragSound() {
			RemoveAudioPlayer();
		}

		public override void TouchMove(TouchEventData touchEventData) {
			base.TouchMove(touchEventData);
			// The angle changes only on touch move frames, so the tyres stop when the finger
			// stops.
			angle -= Time.deltaTime * SPEED;
			SetTyreRotate(angle);
		}

		private void SetTyreRotate(float angle) {
			// When dirX is not positive the angle is negated, so a car facing the other way spins
			// its tyres the other way.
			if (archiveData.dirX > 0) {
				leftTyre.eulerAngles = new Vector3(0, 0, angle);
				rightTyre.eulerAngles = new Vector3(0, 0, angle);
			} else {
				leftTyre.eulerAngles = new Vector3(0, 0, -angle);
				rightTyre.eulerAngles = new Vector3(0, 0, -angle);
			}
		}

		/// <summary>
		/// Any transform other than Color1 goes to Color2, including the Color3 trigger; it is
		/// ignored when there is no Color2.
		/// </summary>
		public void ChangeColor(Transform trans, Color32 color) {
			if (trans == this.color1) {
				SetColor1(color);
			} else if (color2 != null) {
				SetColor2(color);
			}
		}

		public void SetColor1(Color32 color) {
			for (int i = 0; i < color1s.Length; i++) {
				color1s[i].color = color;
			}
		}

		public void SetColor2(Color32 color) {
			for (int i = 0; i < color2s.Length; i++) {
				color2s[i].color = color;
			}
		}

		/// <summary>
		/// Returns the first renderer's color of the matching group, or opaque white when the
		/// transform matches neither group or that group is null.
		/// </summary>
		public Color32 GetColor(Transform comp) {
			if (comp == color1) {
				if (color1s != null) {
					return color1s[0].color;
				}
			} else if (comp == color2) {
				if (color2s != null) {
					return color2s[0].color;
				}
			}
			return new Color32(255, 255, 255, 255);
		}

		private void SetLeftTyre(int id) {
			leftTyreId = id;
			leftTyre.GetComponent<SpriteRenderer>().sprite = GetSprite(id);
		}

		private void SetRightTyre(int id) {
			rightTyreId = id;
			rightTyre.GetComponent<SpriteRenderer>().sprite = GetSprite(id);
		}

		/// <summary>
		/// Linear search by name, so id 3 looks for "tyre_3". It returns null when there is no
		/// match, which leaves the tyre renderer with no sprite.
		/// </summary>
		private Sprite GetSprite(int id) {
			string name = "tyre_" + id;
			for (int k = 0; k < tyreAssets.data.sprites.Count; k++) {
				if (tyreAssets.data.sprites[k].name.Equals(name)) {
					return tyreAssets.data.sprites[k];
				}
			}
			return null;
		}

		public override void PackData(SimpleJSON.JSONObject obj) {
			base.PackData(obj);
			obj[AttributeName.INT_PARAM_1] = leftTyreId;
			obj[AttributeName.INT_PARAM_2] = rightTyreId;
			// Channels are saved as 0–255 integers taken from the first renderer only.
			obj[AttributeName.BODY_COLOR_R] = (int)((Color32)color1s[0].color).r;
			obj[AttributeName.BODY_COLOR_G] = (int)((Color32)color1s[0].color).g;
			obj[AttributeName.BODY_COLOR_B] = (int)((Color32)color1s[0].color).b;
			if (color2s != null) {
				obj[AttributeName.COLOR_R] = (int)((Color32)color2s[0].color).r;
				obj[AttributeName.COLOR_G] = (int)((Color32)color2s[0].color).g;
				obj[AttributeName.COLOR_B] = (int)((Color32)color2s[0].color).b;
			}
		}

		private void InitComponentTrigger(GameObject obj, ItemComponentTrigger.Type type) {
			obj.layer = LayerConst.ITEM_COMPONENT;
			ItemComponentTrigger trigger = obj.AddComponent<ItemComponentTrigger>();
			trigger.Init(this, type, null, null, null);
		}
	}
}
