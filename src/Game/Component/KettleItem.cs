/*
 * Makes a dragged kettle pour into the nearest unfilled cup at or to the left of it. Cups entering
 * its trigger are collected in targetItems. A cup is dropped on exit or once full, and the whole
 * list is cleared on touch up. Each frame while dragging, GetTargetItem picks the closest eligible
 * cup and sets targetAngle to 45 or 0. That cup is then filled and tinted with the kettle's body
 * colour. While rotateAnimType is Static, LateUpdate eases curAngle toward targetAngle.
 */
using System.Collections.Generic;
using BasicScript.Component;
using Game.Main.Model;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
	public class KettleItem : BaseItem
	{
		private float tempDif;
		private CupItem targetItem;
		private List<CupItem> targetItems = new List<CupItem>();
		private int selectIndex;
		private float minDis;
		private float tempDis;

		public KettleItem()
		{
		}

		public override void Init(ItemArchiveData data)
		{
			base.Init(data);
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();
			if(rotateAnimType == RotateAnimType.Static)
			{
				if(curAngle != targetAngle)
				{
					tempDif = Mathf.Abs(curAngle - targetAngle);
					// The difference is folded across the 0/360 wrap, so 359 against 1 counts as
					// |358 - 360| = 2 degrees; within 0.4 degrees the angle snaps to the target.
					if((tempDif > 180 ? Mathf.Abs(tempDif - 360) : tempDif) < 0.4f)
					{
						curAngle = targetAngle;
						rotateAnimType = RotateAnimType.Static;
					}
					else
					{
						// LerpAngle takes the shorter way round, and scaling the factor by
						// Time.deltaTime * 10 ties the easing speed to frame time.
						curAngle = Mathf.LerpAngle(curAngle, targetAngle, Time.deltaTime * 10);
					}
					SetLocalRotation(new Vector3(0, 0, curAngle));
				}
			}
			if(isDrag)
			{
				targetItem = GetTargetItem();
				if(targetItem != null)
				{
					targetItem.AddFill(Time.deltaTime / 2);
					targetItem.UpdateMixColor(itemData.bodyColor);
					// Once the cup reports a fillAmount of 1 or more, it leaves the candidate
					// list.
					if(targetItem.fillAmount >= 1)
					{
						RemoveTarget(targetItem);
					}
				}
			}
		}

		protected override void OnItemTriggerEnter(ColliderData collData)
		{
			base.OnItemTriggerEnter(collData);
			// Only cups below full that are not already listed are added, so the list holds no
			// duplicates.
			if(collData.item != null && typeof(CupItem).IsAssignableFrom(collData.item.GetType()) && ((CupItem) collData.item).fillAmount < 1 && !targetItems.Contains((CupItem) collData.item))
			{
				targetItems.Add((CupItem) collData.item);
			}
		}

		protected override void OnItemTriggerExit(ColliderData collData)
		{
			base.OnItemTriggerExit(collData);
			RemoveTarget(collData.item);
		}

		public override void TouchUp(TouchEventData touchEventData)
		{
			base.TouchUp(touchEventData);
			targetItems.Clear();
		}

		private void RemoveTarget(BaseItem item)
		{
			if(item != null && typeof(CupItem).IsAssignableFrom(item.GetType()))
			{
				targetItems.Remove((CupItem) item);
				// With no candidates left, the kettle tilts back upright.
				if(targetItems.Count <= 0)
				{
					targetAngle = 0;
				}
			}
		}

		private CupItem GetTargetItem()
		{
			if(targetItems.Count > 0)
			{
				selectIndex = -1;
				minDis = float.MaxValue;
				for(int i = 0; i < targetItems.Count; i++)
				{
					CupItem target = targetItems[i];
					if(target == null || target.isFull())
					{
						continue;
					}
					Vector3 pos = target.transform.position;
					// Cups to the right of the kettle's x are skipped.
					if(pos.x > transform.position.x)
					{
						continue;
					}
					tempDis = Vector2.Distance(transform.position, target.transform.position);
					if(tempDis < minDis)
					{
						minDis = tempDis;
						selectIndex = i;
					}
				}
				// selectIndex stays -1 when every candidate is null, full or to the right, so the
				// kettle returns upright and no cup is poured into.
				if(selectIndex != -1)
				{
					targetAngle = 45;
					return targetItems[selectIndex];
				}
			}
			targetAngle = 0;
			return null;
		}
	}
}
