/*
 * Makes a rope item go back to its placed spot after a drag, unless it ends up attached to a
 * character. TouchDown arms needBack. TouchUp either clears needBack or calls PutBackPlaceItem.
 * LateUpdate runs the put-back animation.
 */
using Game.Main.Model;
using UnityEngine;

namespace Game.Component
{
	public class LinkRopeItem : HadRopeItem
	{
		public LinkRopeItem()
		{
		}

		public override void Init(Game.Main.Model.ItemArchiveData data)
		{
			base.Init(data);
		}

		public override void ResetState()
		{
			base.ResetState();
			InitPlaceItem();
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();
			UpdatePutBackAnim();
		}

		public override void TouchDown(TouchEventData touchEventData)
		{
			base.TouchDown(touchEventData);
			needBack = true;
		}

		public override void TouchUp(TouchEventData touchEventData)
		{
			base.TouchUp(touchEventData);
			if(parentItem != null && typeof(CharacterItem).IsAssignableFrom(parentItem.GetType()))
			{
				needBack = false;
			}
			else
			{
				PutBackPlaceItem();
			}
		}
	}
}
