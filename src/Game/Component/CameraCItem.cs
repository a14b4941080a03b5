/*
 * Shows a small live camera view on a plane in the item's model and, on a quick tap, creates a
 * random item from the configured list. If that new item is an image-data item, it gets a snapshot
 * of the current camera image. Init must run first: it routes the child Camera into a 120x80
 * render texture shown by the Plane material, and reads an optional horizontal drag range. Touch
 * down stores the finger x, and touch move slides the item by the finger's change in x, clamped to
 * that range. OnDestroy detaches the render texture from the camera and then destroys it.
 */
using System.Globalization;
using Game.Const;
using Game.Core;
using UnityEngine;
using Game.XH;

namespace Game.Component {
	public class CameraCItem : BaseItem {
		private RenderTexture texture;
		private Camera myCamera;

		private bool canMove;
		private float minX;
		private float maxX;
		private float lastTouchX;

		public CameraCItem() : base() {
		}

		public override void Init(Main.Model.ItemArchiveData data) {
			base.Init(data);

			myCamera = model.Find("Camera").GetComponent<Camera>();
			// Sets the camera's z to one unit less than the scene camera's z.
			myCamera.transform.SetZ(Manager.CameraManager.Instance.cameraTrans.position.z - 1);
			// 120x80 pixels with no depth buffer; the snapshot later reads these same dimensions.
			texture = new RenderTexture(120, 80, 0);
			myCamera.targetTexture = texture;
			Transform plane = model.Find("Plane");
			plane.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);

			// scriptParams is read as "min,max", for example "-3.5,4" gives minX -3.5 and maxX 4.
			// InvariantCulture keeps '.' as the decimal point on every locale. With no params,
			// canMove stays false and dragging never moves the item, and a value without a comma
			// makes range[1] throw.
			if (!string.IsNullOrEmpty(itemData.scriptParams)) {
				canMove = true;
				string[] range = itemData.scriptParams.Split(',');
				minX = float.Parse(range[0], CultureInfo.InvariantCulture);
				maxX = float.Parse(range[1], CultureInfo.InvariantCulture);
			}
		}

		public override void TouchDown(Main.Model.TouchEventData touchEventData) {
			base.TouchDown(touchEventData);
			lastTouchX = touchEventData.curPos.x;
		}

		public override void TouchMove(Main.Model.TouchEventData touchEventData) {
			base.TouchMove(touchEventData);
			if (canMove) {
				// Example: item at x 1, last finger x 2, finger now at 2.5, so the target is 1.5
				// before clamping. Storing the finger x after each move makes every step use only
				// the latest change.
				float x = transform.position.x + touchEventData.curPos.x - lastTouchX;
				SetPositionX(Mathf.Clamp(x, minX, maxX));
				lastTouchX = touchEventData.curPos.x;
			}
		}

		public override void QuicklyTouch(Main.Model.TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			// Creation stops once the number of recorded created items reaches createAmount;
			// further taps only play the error sound.
			if (archiveData.createIndexs.Count < itemData.createAmount) {
				if (itemData.createIds != null && itemData.createIds.Length > 0) {
					string id = itemData.createIds[Random.Range(0, itemData.createIds.Length)];
					Transform createPoint = model.Find("CreatePoint");
					BaseItem item = Core.Singleton<Main.View.Scene>.Instance.CreateItem(id, createPoint.position);
					if (item != null) {
						AddCreateItem(item);
						// ReadPixels copies from RenderTexture.active, so the camera texture is
						// made active first and the previous active texture is put back
						// afterwards. Apply uploads the copied pixels before the raw data is
						// handed over.
						if (item.itemData.scriptType == ItemScriptTypeConst.IMAGE_DATA) {
							int w = myCamera.targetTexture.width;
							int h = myCamera.targetTexture.height;
							RenderTexture active = RenderTexture.active;
							RenderTexture.active = myCamera.targetTexture;
							Texture2D texture2D = new Texture2D(w, h, TextureFormat.RGB24, false);
							texture2D.ReadPixels(new Rect(0, 0, w, h), 0, 0);
							texture2D.Apply();
							RenderTexture.active = active;
							((ImageDataItem)item).InitTexture(texture2D, texture2D.GetRawTextureData());
						}

						// The new item drops to 1.9 units below the create point.
						item.DropDown(createPoint.position + new Vector3(0, -1.9f), false);
						Manager.AudioManager.Instance.PlaySound(AudioConst.TAKE_PHOTO);
						Manager.AudioManager.Instance.PlaySound(AudioConst.EXPLODE);
						Manager.EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, item.transform.position + new Vector3(0, 0.4f, -0.0004f), 1);
						Manager.EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0.2f, -0.0004f), 3);
					}
				}
			} else {
				Manager.AudioManager.Instance.PlaySound(AudioConst.ERROR);
			}
		}

		/// <summary>
		/// The camera is unhooked first so it no longer points at the texture that is destroyed
		/// next.
		/// </summary>
		void OnDestroy() {
			if (myCamera != null) {
				myCamera.targetTexture = null;
			}
			Destroy(texture);
		}
	}
}
