/*
 * Handles a tops or pants item. It shows a folded icon while lying around, and an unfolded body
 * dressed from the shared character resource when held or hung. CheckState chooses visibility and
 * fold state from how and where the item is attached, and runs after resets and drops; TouchDown
 * unfolds the item first. While the item is dragged, contact with a character's body or legs in
 * CheckColls hands the tops or pants to that character. The folded sprite is set in Init, the body
 * is dressed once on first unfold, and the tops icon id is saved.
 */
using BasicScript.Component;
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using SimpleJSON;
using UnityEngine;
using Game.XH;

namespace Game.Component {
	public class ClothingItem : BaseItem {
		public enum State {
			Fold,
			Unfold
		}

		/// <summary>
		/// Set once the body sprites are built, so later unfolds skip the rebuild.
		/// </summary>
		bool isInitBody;
		public State state;
		public Transform body;
		/// <summary>
		/// Id of the icon drawn on the tops; a value below 1 means no icon.
		/// </summary>
		public int topsIconId;

		SpriteAssets spriteAssets;
		Transform icon;

		public ClothingItem() : base() {
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			body = model.Find("Body");
			topsIconId = data.topsIconId;
			icon = model.Find("Icon");

			spriteAssets = model.GetComponent<SpriteAssets>();

			// Any type other than Tops uses the pants id for its folded sprite.
			if (itemData.type == (int)ItemData.Type.Tops) {
				SetFoldSprite(itemData.topsId);
			} else {
				SetFoldSprite(itemData.pantsId);
			}
		}

		public void SetState(State val) {
			// State starts as Fold, so the first call with Fold changes neither the children nor
			// the collider.
			if (state == val)
				return;

			state = val;

			if (state == State.Fold) {
				icon.gameObject.SetActive(true);
				body.gameObject.SetActive(false);

				if (itemData.type == (int)ItemData.Type.Tops) {
					// Collider sizes are fixed per garment type and fold state rather than taken
					// from a child.
					coll.offset = new Vector2(0f, 0.21f);
					coll.size = new Vector2(0.57f, 0.426f);
				} else {
					coll.offset = new Vector2(0f, 0.19f);
					coll.size = new Vector2(0.58f, 0.38f);
				}

				//这对平台角色会造成问题，与角色碰撞
				//由于碰撞箱进行了调整，造成平台拿到手上会弹开
				//衣服要走碰撞函数重现添加桌子碰撞
				SetPlatformColliderEnable(true);
			} else {
				icon.gameObject.SetActive(false);

				// The body is dressed before it is shown, so the first unfold builds it here.
				InitBody();

				body.gameObject.SetActive(true);

				if (itemData.type == (int)ItemData.Type.Tops) {
					coll.offset = new Vector2(0, 0.38f);
					coll.size = new Vector2(0.5f, 0.6f);
				} else {
					coll.offset = new Vector2(0, 0.24f);
					coll.size = new Vector2(0.5f, 0.6f);
				}

				//这对平台角色会造成问题，与角色碰撞
				//由于碰撞箱进行了调整，造成平台拿到手上会弹开
				SetPlatformColliderEnable(false);
			}
		}

		public void InitBody() {
			if (!isInitBody) {
				isInitBody = true;

				//服装素材配置
				Transform tmpBody = AssetBundleManager.Instance.characterResource.transform;

				// Stays null when scriptParams is empty or malformed, and then both optional lower
				// pieces are dressed.
				string[] scriptParamsArr = null;

				//脚本参数  上,前,肘连,下,前 参数顺序
				if (!string.IsNullOrEmpty(itemData.scriptParams)) {
					// Only parts 2 and 4 are read: "1" dresses the left or right lower arm or
					// lower leg piece, and any other value leaves that piece unchanged; e.g.
					// "a,b,1,c,0" dresses the left piece only. A count other than five logs an
					// error and falls back to dressing both.
					scriptParamsArr = itemData.scriptParams.Split(',');
					if (scriptParamsArr.Length != 5) {
						Trace.LogError(itemData.id + " 衣服配置错误！");
						scriptParamsArr = null;
					}
				}

				if (itemData.type == (int)ItemData.Type.Tops) {
					//左手  上臂
					body.Find("LeftHand/UpperArm").localPosition = new Vector3(0f, 0f, 0.00002f);
					//左手  小臂
					body.Find("LeftHand/UpperArm/LowerArm").SetLocalZ(-0.00001f);

					//右手  上臂
					body.Find("RightHand/UpperArm").localPosition = new Vector3(0, 0, 0.00002f); ;
					//右手  小臂
					body.Find("RightHand/UpperArm/LowerArm").SetLocalZ(-0.00001f);

					////上衣图标
					body.Find("Tops/Icon").SetLocalZ(-0.00001f);

					////上衣身体
					body.Find("Tops/Back").SetLocalZ(0.00001f);

					SetIcon(topsIconId);

					// Each template is found under the same body path by garment id, with a Back
					// suffix for the rear piece.
					ChangeSprite(body.Find("Tops/Sprite"), tmpBody.Find("Model/Body/Tops/" + itemData.topsId));
					ChangeSprite(body.Find("Tops/Back/Sprite"), tmpBody.Find("Model/Body/Tops/" + itemData.topsId + "Back"));

					ChangeSprite(body.Find("LeftHand/UpperArm/Clothing/Sprite"), tmpBody.Find("Model/Body/LeftHand/UpperArm/Clothing/" + itemData.topsId));

					if (scriptParamsArr == null || scriptParamsArr[2].Equals("1"))
						ChangeSprite(body.Find("LeftHand/UpperArm/LowerArm/Clothing/Sprite"), tmpBody.Find("Model/Body/LeftHand/UpperArm/LowerArm/Clothing/" + itemData.topsId));

					ChangeSprite(body.Find("RightHand/UpperArm/Clothing/Sprite"), tmpBody.Find("Model/Body/RightHand/UpperArm/Clothing/" + itemData.topsId));

					if (scriptParamsArr == null || scriptParamsArr[4].Equals("1"))
						ChangeSprite(body.Find("RightHand/UpperArm/LowerArm/Clothing/Sprite"), tmpBody.Find("Model/Body/RightHand/UpperArm/LowerArm/Clothing/" + itemData.topsId));
				} else if (itemData.type == (int)ItemData.Type.Pants) {
					//左腿 大腿
					body.Find("LeftLeg/UpperLeg").localPosition = new Vector3(0f, 0f, 0.00001f);
					//左腿 小腿
					body.Find("LeftLeg/UpperLeg/LowerLeg").SetLocalZ(0.00001f);

					//右腿 大腿
					body.Find("RightLeg/UpperLeg").localPosition = new Vector3(0, 0, 0.00001f);;
					//右腿 小腿
					body.Find("RightLeg/UpperLeg/LowerLeg").SetLocalZ(0.00001f);

					//裤子身体
					body.Find("Pants/Back").SetLocalZ(0.00003f);
					ChangeSprite(body.Find("Pants/Sprite"), tmpBody.Find("Model/Body/Pants/" + itemData.pantsId));
					ChangeSprite(body.Find("Pants/Back/Sprite"), tmpBody.Find("Model/Body/Pants/" + itemData.pantsId + "Back"));

					ChangeSprite(body.Find("LeftLeg/UpperLeg/Clothing/Sprite"), tmpBody.Find("Model/Body/LeftLeg/UpperLeg/Clothing/" + itemData.pantsId));

					if (scriptParamsArr == null || scriptParamsArr[2].Equals("1"))
						ChangeSprite(body.Find("LeftLeg/UpperLeg/LowerLeg/Clothing/Sprite"), tmpBody.Find("Model/Body/LeftLeg/UpperLeg/LowerLeg/Clothing/" + itemData.pantsId));

					ChangeSprite(body.Find("RightLeg/UpperLeg/Clothing/Sprite"), tmpBody.Find("Model/Body/RightLeg/UpperLeg/Clothing/" + itemData.pantsId));

					if (scriptParamsArr == null || scriptParamsArr[4].Equals("1"))
						ChangeSprite(body.Find("RightLeg/UpperLeg/LowerLeg/Clothing/Sprite"), tmpBody.Find("Model/Body/RightLeg/UpperLeg/LowerLeg/Clothing/" + itemData.pantsId));
				}
			}
		}

		public override bool CanAttatchItem() {
			// Refuses further attachment once any child is attached.
			if (childItems.Count > 0)
				return false;

			return base.CanAttatchItem();
		}

		public void SetIcon(int id) {
			topsIconId = id;

			if (topsIconId < 1)
				body.Find("Tops/Icon/Sprite").GetComponent<SpriteRenderer>().sprite = null;
			else
				body.Find("Tops/Icon/Sprite").GetComponent<SpriteRenderer>().sprite = AssetBundleManager.Instance.GetTopsIcon(topsIconId);
		}

		public void SetFoldSprite(int id) {
			SpriteRenderer renderer = icon.GetComponent<SpriteRenderer>();
			renderer.sprite = spriteAssets.GetSprite(id.ToString());
			// Raises the icon by half its rendered height; e.g. a sprite 0.4 units tall sits at y
			// 0.2.
			icon.localPosition = new Vector3(0f, renderer.bounds.size.y / 2f, 0f);
		}

		//改变spriteRenderer的图片
		void ChangeSprite(Transform targetTrans, Transform spriteTrans) {
			// A missing template clears the target sprite; otherwise both the sprite and the
			// template's x/y position are copied so the pieces line up.
			if (spriteTrans == null) {
				targetTrans.GetComponent<SpriteRenderer>().sprite = null;
			} else {
				targetTrans.GetComponent<SpriteRenderer>().sprite = spriteTrans.GetComponent<SpriteRenderer>().sprite;
				targetTrans.SetLocalXY(spriteTrans.localPosition);
			}
		}

		public override void ResetState() {
			base.ResetState();

			CheckState();
		}

		public override void TouchDown(TouchEventData touchEventData) {
			// Unfolding before base touch handling means a free garment is picked up in body form;
			// one that holds children stays folded or unfolded as it was.
			if (childItems.Count < 1)
				SetState(State.Unfold);

			base.TouchDown(touchEventData);
		}

		public void CheckState() {
			// Worn or packed clothing is hidden entirely; otherwise it is unfolded only when it
			// hangs on a hanger or sits in a clothing machine.
			if (attachType == AttachType.Wear || attachType == AttachType.Pack) {
				SetVisible(false);
			} else {
				SetVisible(true);

				if (parentItem != null) {
					if (parentItem.itemData.type == (int)ItemData.Type.Hanger || parentItem.itemData.scriptType == Const.ItemScriptTypeConst.CLOTHING_MACHINE) {
						SetState(State.Unfold);
					} else {
						SetState(State.Fold);
					}
				} else {
					SetState(State.Fold);
				}
			}
		}

		public override void TouchUp(TouchEventData touchEventData) {
			base.TouchUp(touchEventData);

			//检查状态放在冲掉之后调用，否则pack直接放在衣柜上的状态不对
			CheckState();
		}

		protected override void OnTriggerEnter2D(Collider2D collision) {
			// While an unfolded garment is dragged, contact with a character's hand triggers
			// returns before base handling, so the hands do not register it.
			if (isDrag && state == State.Unfold && collision.gameObject.layer == Const.LayerConst.ITEM_COMPONENT) {
				ItemComponentTrigger trigger = collision.gameObject.GetComponent<ItemComponentTrigger>();
				if (trigger != null) {
					if (trigger.type == ItemComponentTrigger.Type.LeftHand || trigger.type == ItemComponentTrigger.Type.RightHand) {
						return;
					}
				}
			}

			base.OnTriggerEnter2D(collision);
		}

		protected override void CheckColls() {
			// Dressing is tried only when nothing is attached to the garment.
			if (childItems.Count < 1) {
				for (int i = 0; i < itemCompColls.Count; i++) {
					ItemComponentTrigger.Type type = itemCompColls[i].trigger.type;

					if (itemData.type == (int)ItemData.Type.Tops) {
						//上衣换脸
						if (type == ItemComponentTrigger.Type.Body && itemCompColls[i].trigger.owner.itemData.scriptType == Const.ItemScriptTypeConst.CHARACTER) {
							// When ChangeTops accepts the garment, its state is rechecked and base
							// collision handling is skipped.
							if (((CharacterItem)itemCompColls[i].trigger.owner).ChangeTops(this)) {
								CheckState();
								return;
							}
						}
					} else if (type == ItemComponentTrigger.Type.LeftLeg || type == ItemComponentTrigger.Type.RightLeg) {
						//裤子换腿
						if (itemCompColls[i].trigger.owner.itemData.scriptType == Const.ItemScriptTypeConst.CHARACTER) {
							if (((CharacterItem)itemCompColls[i].trigger.owner).ChangePants(itemData.pantsId)) {
								// Accepted pants fire the remove event with this item's archive
								// index, while accepted tops are kept and rechecked.
								GlobalEventSystem.Fire(new BaseEvent("game.remove_item", archiveData.index));
								return;
							}
						}
					}
				}
			}

			base.CheckColls();
		}

		public override bool CanPlaceItem(BaseItem item) {
			// Unfolded garments and garments that already hold children accept nothing on top.
			if (state == State.Unfold || childItems.Count > 0)
				return false;

			return base.CanPlaceItem(item);
		}

		protected override bool CanPlaceOnPlatform(BaseItem item) {
			//平台上面能放衣服  衣服上不能放平台
			if (childItems.Count > 0 && item.itemData.type == (int)ItemData.Type.Platform)
				return false;

			return base.CanPlaceOnPlatform(item);
		}

		public override void PackData(JSONObject obj) {
			base.PackData(obj);
			// Saved so Init can restore the tops icon through data.topsIconId.
			obj[Const.AttributeName.TOPS_ICON_ID] = topsIconId;
		}
	}
}
