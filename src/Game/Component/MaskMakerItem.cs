/*
 * Runs a mask-making machine: option buttons cycle icon choices, and the confirm button creates a
 * mask item that rides out along a conveyor. Init reads the buttons under Btns, restores the
 * chosen indexes from the archive's int list and measures the conveyor lines. A confirm touch is
 * allowed while fewer than createAmount items exist. It creates and attaches the item, then starts
 * a three-stage run in LateUpdate: start the lamp and first sound, wait three seconds, then stop
 * the lamp and scroll the lines and children. Touches are ignored during a run, and PackData saves
 * the option indexes.
 */
using System.Collections.Generic;
using BasicScript.Component;
using Game.Core;
using Game.Const;
using Game.Main.Model;
using Game.Main.View;
using SimpleJSON;
using UnityEngine;
using Game.Manager;

namespace Game.Component
{
	public class MaskMakerItem : BaseItem
	{
		private Anim anim;
		private AnimStage animStage;
		private float animTimer;

		private Transform btnConfirm;
		private Transform btns;
		private List<SpriteAssets> optionAssets = new List<SpriteAssets>();
		private List<SpriteRenderer> optionSprites = new List<SpriteRenderer>();
		private List<int> optionIndexs;
		private List<Transform> lines = new List<Transform>();

		private float startX;
		private float endX;
		private float lengthX;
		private float perX;

		private FrameAnimation lampAnim;

		private float tempNewX;
		private float lastX;
		private float moveX;
		private float difX;

		public MaskMakerItem()
		{
		}

		public override void Init(ItemArchiveData data)
		{
			base.Init(data);

			lampAnim = model.Find("Lamp").GetComponent<FrameAnimation>();

			btnConfirm = model.Find("BtnConfirm");
			btnConfirm.gameObject.layer = LayerConst.ITEM_CHECK_AREA;

			btns = model.Find("Btns");
			int num = btns.childCount;
			Transform child;
			for(int i = 0; i < num; i++)
			{
				child = btns.GetChild(i);
				child.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
				optionAssets.Add(child.GetComponent<SpriteAssets>());
				optionSprites.Add(child.Find("Icon").GetComponent<SpriteRenderer>());
			}
			// A saved list is used only if its length matches the button count; otherwise every
			// option starts at index 0.
			if(data.intList != null && data.intList.Count == optionSprites.Count)
			{
				optionIndexs = data.intList;
			}
			else
			{
				optionIndexs = new List<int>();
				for(int i = 0; i < optionSprites.Count; i++)
				{
					optionIndexs.Add(0);
				}
			}

			// Only the first and last line positions are read; perX spaces the others evenly, e.g.
			// 5 lines from -2 to 2 give lengthX 4 and perX 1.
			Transform conveyor = backMask.Find("Conveyor");
			num = conveyor.childCount;
			for(int i = 0; i < num; i++)
			{
				Transform line = conveyor.GetChild(i);
				lines.Add(line);
				if(i == 0)
				{
					startX = line.localPosition.x;
				}
				else if(i == num - 1)
				{
					endX = line.localPosition.x;
				}
			}
			lengthX = endX - startX;
			perX = lengthX / (num - 1);

			InitIcons();
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();
			if(anim == Anim.Running)
			{
				// Stage1 lasts a single frame: it resets the timer, starts the lamp and sound, and
				// moves on.
				if(animStage == AnimStage.Stage1)
				{
					animTimer = 0;
					animStage = AnimStage.Stage2;
					lampAnim.Play();
					Singleton<AudioManager>.Instance.PlayAudio("sound_mask_maker_1", false, GetAudioPlayer(true));
				}
				else if(animStage == AnimStage.Stage2)
				{
					animTimer += Time.deltaTime;
					if(animTimer >= 3)
					{
						animTimer = 0;
						animStage = AnimStage.Stage3;
						lampAnim.Stop();
						Singleton<AudioManager>.Instance.PlayAudio("sound_mask_maker_2", false, GetAudioPlayer(true));
					}
				}
				else if(animStage == AnimStage.Stage3)
				{
					// The timer rises a quarter per second, so Stage3 ends at 0.75 after 3 s, with
					// lines shifted by 0.75 of lengthX.
					animTimer += Time.deltaTime / 4;
					moveX = animTimer * lengthX;
					for(int i = 0; i < lines.Count; i++)
					{
						Transform line = lines[i];
						tempNewX = startX + perX * i + moveX;
						if(tempNewX > endX)
						{
							// Lines past endX wrap to the start: with start -2 and end 2, a line
							// at 2.5 goes to -1.5.
							tempNewX = startX + (tempNewX - endX);
						}
						Game.XH.XHTransform.SetLocalX(line, tempNewX);
					}
					if(animTimer >= 0.75f)
					{
						animTimer = 0;
						anim = Anim.None;
					}
					// Children move by the change in moveX since the last frame, so they travel
					// with the belt; lastX is reset to 0 when a run starts.
					difX = moveX - lastX;
					lastX = moveX;
					for(int i = 0; i < childItems.Count; i++)
					{
						BaseItem item = childItems[i];
						if(item != null)
						{
							tempNewX = item.transform.localPosition.x + difX;
							// Items stop at local x 4.7 even while the belt keeps moving.
							if(tempNewX > 4.7f)
							{
								tempNewX = 4.7f;
							}
							Game.XH.XHTransform.SetLocalX(item.transform, tempNewX);
						}
					}
				}
			}
		}

		private void InitIcons()
		{
			for(int i = 0; i < optionSprites.Count; i++)
			{
				optionSprites[i].sprite = optionAssets[i].GetSprite(optionIndexs[i]);
			}
		}

		private void SetIcon(int optionIndex, int iconIndex)
		{
			// Indexes past the last sprite wrap to 0, so repeated taps cycle through the icons.
			if(iconIndex >= optionAssets[optionIndex].data.sprites.Count)
			{
				iconIndex = 0;
			}
			optionIndexs[optionIndex] = iconIndex;
			optionSprites[optionIndex].sprite = optionAssets[optionIndex].GetSprite(iconIndex);
		}

		public override void TouchDown(TouchEventData touchEventData)
		{
			base.TouchDown(touchEventData);
			if(anim != Anim.None)
			{
				return;
			}
			// A zero direction tests only the touch point, and the mask limits hits to the
			// check-area layer the buttons were set to in Init.
			RaycastHit2D hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << LayerConst.ITEM_CHECK_AREA);
			if(hit.collider != null)
			{
				if(hit.collider.transform == btnConfirm)
				{
					// Creation is capped at createAmount items; beyond that, only the error sound
					// plays.
					if(archiveData.createIndexs.Count < itemData.createAmount)
					{
						SetBtnState(btnConfirm, true);
						CreateMask();
						anim = Anim.Running;
						animStage = AnimStage.Stage1;
						animTimer = 0;
						lastX = 0;
						Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
					}
					else
					{
						Singleton<AudioManager>.Instance.PlaySound(AudioConst.ERROR);
					}
				}
				else if(hit.collider.transform.parent != null && hit.collider.transform.parent == btns)
				{
					for(int i = 0; i < optionAssets.Count; i++)
					{
						if(optionAssets[i].transform == hit.collider.transform)
						{
							SetIcon(i, optionIndexs[i] + 1);
							Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1);
							break;
						}
					}
				}
			}
		}

		public override void TouchUp(TouchEventData touchEventData)
		{
			base.TouchUp(touchEventData);
			SetBtnState(btnConfirm, false);
		}

		private void CreateMask()
		{
			// Guards again, so a call with no create ids or at the cap does nothing.
			if(itemData.createIds == null || archiveData.createIndexs.Count >= itemData.createAmount)
			{
				return;
			}
			BaseItem item = Singleton<Scene>.Instance.CreateItem(itemData.createIds[0], model.Find("CreatePoint").position);
			if(item != null)
			{
				AddCreateItem(item);
				AttachItem(item, (DepthType) itemData.placeSortType, (AttachType) (itemData.placeAttachType + 1), false);
				item.depthSystem.SortBaseNode();
				// optionIndexs is read at 0 to 3, so this needs at least four option buttons.
				if(item.itemData.scriptType == ItemScriptTypeConst.COMPONENT_MASK)
				{
					((ComponentMaskItem) item).InitMask(optionIndexs[0], optionIndexs[1], optionIndexs[2], optionIndexs[3]);
				}
			}
		}

		private void SetBtnState(Transform btn, bool isDown)
		{
			Game.XH.XHTransform.SetObjectActive(btn.Find("Down"), isDown);
			// The Down and Up children are shown as opposites to draw the pressed state.
			Game.XH.XHTransform.SetObjectActive(btn.Find("Up"), !isDown);
		}

		public override void PackData(JSONObject obj)
		{
			base.PackData(obj);
			obj[AttributeName.INT_LIST] = PackIntList(optionIndexs);
		}

		private enum Anim
		{
			None = 0,
			Running,
		}

		private enum AnimStage
		{
			Stage1 = 0,
			Stage2,
			Stage3,
		}
	}
}
