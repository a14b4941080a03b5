/*
 * Lets a holder item carry one child item on a "Head" or "Face" anchor found in its model. Init
 * looks up each anchor and gives it a trigger component. The trigger's attach callback routes back
 * to OnComponentAttachItemTrigger, which picks the attach type from the trigger's type and returns
 * the anchor transform on success. AttachItem refuses when the holder already has any child or the
 * item already has a parent. Otherwise it reparents the item under the chosen anchor and then
 * defers to the base attach.
 */
using System;
using BasicScript.Component;
using Game.Core;
using Game.Const;
using Game.Main.Model;
using Game.Main.View;
using UnityEngine;
using Game.Manager;

namespace Game.Component
{
	public class JewelryHolderItem : BaseItem
	{
		private Transform head;
		private Transform face;

		public JewelryHolderItem()
		{
		}

		public override void Init(ItemArchiveData data)
		{
			base.Init(data);
			// Either anchor may be absent; a missing one gets no trigger and makes the matching
			// CanPut method return false.
			head = model.Find("Head");
			if(head != null)
			{
				InitComponentTrigger(head.gameObject, ItemComponentTrigger.Type.Head, null, null, OnComponentAttachItemTrigger);
			}
			face = model.Find("Face");
			if(face != null)
			{
				InitComponentTrigger(face.gameObject, ItemComponentTrigger.Type.Face, null, null, OnComponentAttachItemTrigger);
			}
		}

		private void InitComponentTrigger(GameObject obj, ItemComponentTrigger.Type type, ItemComponentTrigger.EnterCollision onEnter, ItemComponentTrigger.ExitCollision onExit, ItemComponentTrigger.AttachItem onAttachItem)
		{
			// Moves the anchor object onto the item-component layer, then adds a trigger bound to
			// this holder; enter and exit callbacks are passed as null.
			obj.layer = LayerConst.ITEM_COMPONENT;
			ItemComponentTrigger trigger = obj.AddComponent<ItemComponentTrigger>();
			trigger.Init(this, type, onEnter, onExit, onAttachItem);
		}

		/// <summary>
		/// Returns the anchor the item was attached to, or null when the attach was refused or the
		/// trigger type is neither Head nor Face.
		/// </summary>
		public Transform OnComponentAttachItemTrigger(BaseItem item, ItemComponentTrigger trigger)
		{
			if(trigger.type == ItemComponentTrigger.Type.Head)
			{
				if(AttachItem(item, DepthType.Front, AttachType.PutHead, false))
				{
					return head;
				}
			}
			else if(trigger.type == ItemComponentTrigger.Type.Face)
			{
				if(AttachItem(item, DepthType.Front, AttachType.PutFace, false))
				{
					return face;
				}
			}
			return null;
		}

		public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
		{
			// Only one child at a time: a holder that already has a child, or an item still
			// parented elsewhere, is refused before any reparenting.
			if(item.parentItem != null || childItems.Count > 0)
			{
				return false;
			}
			if(attachType == AttachType.PutHead)
			{
				AttachItemToHead(item, updatePosition);
			}
			else if(attachType == AttachType.PutFace)
			{
				AttachItemToFace(item, updatePosition);
			}
			// Attach types other than PutHead and PutFace skip the anchor reparenting and go
			// straight to the base logic.
			return base.AttachItem(item, depthType, attachType, updatePosition);
		}

		private void AttachItemToHead(BaseItem item, bool updatePosition)
		{
			// head is null when the model has no Head child, and this line dereferences it.
			item.SetParent(head.transform);
			if(updatePosition)
			{
				// The position offsets come from the attached item's own data, not from the
				// holder.
				item.SetLocalPosition(item.itemData.putHeadX, item.itemData.putHeadY);
			}
		}

		private void AttachItemToFace(BaseItem item, bool updatePosition)
		{
			item.SetParent(face.transform);
			if(updatePosition)
			{
				item.SetLocalPosition(item.itemData.putFaceX, item.itemData.putFaceY);
			}
		}

		public override bool CanPutHead()
		{
			if(head == null)
			{
				return false;
			}
			return true;
		}

		public override bool CanPutFace()
		{
			if(face == null)
			{
				return false;
			}
			return true;
		}
	}
}
