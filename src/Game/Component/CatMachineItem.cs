/*
 * Slides a door model along local X between 0 and OPEN_POSITION when the item is tapped, and keeps
 * the scene's cat machine box item in the same open or closed state. Init restores the saved state
 * and snaps the door to its position without animating. QuicklyTouch flips the state, starts the
 * slide and resets the timer. LateUpdate then moves the door over about one second. PackData
 * writes the state back.
 */
using UnityEngine;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.XH;
using Game.Manager;

namespace Game.Component
{
	public class CatMachineItem : BaseItem
	{
		/// <summary>
		/// Local X of the model when fully open; the closed position is 0.
		/// </summary>
		private const float OPEN_POSITION = 1.42f;

		public State state;
		public Anim anim;
		float animTimer;

		public override void Init(ItemArchiveData data)
		{
			base.Init(data);
			// The stored int maps by enum order: 0 is Close, 1 is Open.
			state = (State)data.state;

			if (state == State.Open)
			{
				model.SetLocalX(OPEN_POSITION);
			}
		}

		protected override void LateUpdate()
		{
			if (anim == Anim.Static)
				return;

			// 动效
			animTimer += Time.deltaTime;
			if (anim == Anim.Open)
			{
				// Mathf.Lerp clamps t to [0,1], so the slide takes one second: at animTimer 0.5
				// the door is at 0.71, and from 1 onward it sits exactly at 1.42.
				model.SetLocalX(Mathf.Lerp(0f, OPEN_POSITION, animTimer));
			}
			else
			{
				model.SetLocalX(Mathf.Lerp(OPEN_POSITION, 0f, animTimer));
			}
			if (animTimer >= 1f)
			{
				anim = Anim.Static;
			}
		}

		public override void QuicklyTouch(TouchEventData touchEventData)
		{
            base.QuicklyTouch(touchEventData);

			// A tap during a slide is ignored, so the door cannot reverse mid-motion.
			if (anim != Anim.Static)
				return;

			if (state == State.Close)
			{
				anim = Anim.Open;
				state = State.Open;
				Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.CAT_DOOR_MOVE_OPEN, 0);
				//打开
				var box = (CatMachineBoxItem)Singleton<Scene>.Instance.GetItemByScriptType(Const.ItemScriptTypeConst.CAT_MACHINE_BOX);
				// The box is updated only when the scene holds one.
				if (box != null)
					box.SetState(CatMachineBoxItem.State.Open);
			}
			else
			{
				anim = Anim.Close;
				state = State.Close;
				Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.CAT_DOOR_MOVE_CLOSE, 0);
				//关闭
				var box = (CatMachineBoxItem)Singleton<Scene>.Instance.GetItemByScriptType(Const.ItemScriptTypeConst.CAT_MACHINE_BOX);
				if (box != null)
					box.SetState(CatMachineBoxItem.State.Close);
			}
			// The reset runs after either branch, so LateUpdate starts the new slide from t = 0.
			animTimer = 0f;
		}

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // Saved as an int so Init can cast it back to State.
            obj[Const.AttributeName.STATE] = (int)state;
        }

        public enum Anim
		{
			Static,
			Open,
			Close,
		}

		public enum State
		{
			Close,
			Open,
		}
	}
}
