/*
 * Moves a lift platform between three heights, 0, 0.3 and 0.6, cycling 0 to 1 to 2 and back to 0
 * on each quick touch. QuicklyTouch chooses the Anim and the starting curY. LateUpdate then moves
 * curY at one unit per second, sets state when the target is reached and returns to Anim.Static.
 * The lift transform, the first platform and both springs follow curY. Init restores the saved
 * height without animating, and PackData writes the state only when it is not Height0.
 */
using Game.Core;
using Game.Const;
using Game.XH;
using Game.Manager;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
	public class LiftItem : BaseItem
	{
		/// <summary>
		/// Left at its default of 0 as the lowest height.
		/// </summary>
		private float HEIGHT_0;
		private float HEIGHT_1 = 0.3f;
		private float HEIGHT_2 = 0.6f;

		private float SCALE_0 = 1f;
		private float SCALE_1 = 1.1f;
		private float SCALE_2 = 1.2f;

		private Transform lift;
		private Transform spring1;
		private Transform spring2;

		private float curY;
		private float curScale;

		private Anim anim;

		private State state;

		public LiftItem()
		{
		}

		public override void Init(Game.Main.Model.ItemArchiveData data)
		{
			base.Init(data);

			lift = model.Find("Lift");
			XHTransform.SetLocalZ(lift, 0.00001f);

			spring1 = model.Find("Spring1");
			XHTransform.SetLocalZ(spring1, 0.00002f);
			spring2 = model.Find("Spring2");
			XHTransform.SetLocalZ(spring2, 0.00002f);

			// Height0 moves nothing here; only raised states are applied directly.
			state = (State)data.state;
			if(state == State.Height1)
			{
				SetLiftY(HEIGHT_1);
				SetSpringScaleY(SCALE_1);
			}
			else if(state == State.Height2)
			{
				SetLiftY(HEIGHT_2);
				SetSpringScaleY(SCALE_2);
			}
		}

		private void SetSpringScaleY(float val)
		{
			XHTransform.SetLocalScaleY(spring1, val);
			XHTransform.SetLocalScaleY(spring2, val);
		}

		private void SetLiftY(float y)
		{
			XHTransform.SetLocalY(lift, y);
			if(platforms != null)
			{
				// Only platforms[0] follows the lift, and a null array is skipped.
				XHTransform.SetLocalY(platforms[0], y);
			}
		}

		protected override void LateUpdate()
		{
			if(anim == Anim.Static)
			{
				return;
			}
			if(anim == Anim.MoveToHeight0)
			{
				curY -= Time.deltaTime;
				if(curY <= HEIGHT_0)
				{
					curY = HEIGHT_0;
					state = State.Height0;
					anim = Anim.Static;
				}
			}
			else if(anim == Anim.MoveToHeight1)
			{
				curY += Time.deltaTime;
				if(curY >= HEIGHT_1)
				{
					curY = HEIGHT_1;
					state = State.Height1;
					anim = Anim.Static;
				}
			}
			else if(anim == Anim.MoveToHeight2)
			{
				curY += Time.deltaTime;
				if(curY >= HEIGHT_2)
				{
					curY = HEIGHT_2;
					state = State.Height2;
					anim = Anim.Static;
				}
			}
			SetLiftY(curY);
			// Scale follows height as 1 + y / 3, matching the SCALE constants: 0.3 gives 1.1 and
			// 0.6 gives 1.2.
			curScale = 1 + curY / 3;
			SetSpringScaleY(curScale);
		}

		public override void QuicklyTouch(Game.Main.Model.TouchEventData touchEventData)
		{
			base.QuicklyTouch(touchEventData);
			// Touches during a move are ignored, so each move runs to its end.
			if(anim != Anim.Static)
			{
				return;
			}
			if(state == State.Height0)
			{
				anim = Anim.MoveToHeight1;
				curY = HEIGHT_0;
				curScale = SCALE_0;
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.CAR_LIFT);
			}
			else if(state == State.Height1)
			{
				anim = Anim.MoveToHeight2;
				curY = HEIGHT_1;
				curScale = SCALE_1;
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.CAR_LIFT);
			}
			else
			{
				// From Height2 the lift drops straight to 0, taking 0.6 s, while each step up of
				// 0.3 takes 0.3 s.
				anim = Anim.MoveToHeight0;
				curY = HEIGHT_2;
				curScale = SCALE_2;
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.CAR_LIFT);
			}
		}

		public override void PackData(SimpleJSON.JSONObject obj)
		{
			base.PackData(obj);
			// Only raised lifts store a state entry.
			if(state != State.Height0)
			{
				obj[AttributeName.STATE] = (int)state;
			}
		}

		public enum Anim
		{
			Static = 0,
			MoveToHeight1 = 1,
			MoveToHeight2 = 2,
			MoveToHeight0 = 3,
		}

		public enum State
		{
			Height0 = 0,
			Height1 = 1,
			Height2 = 2,
		}
	}
}
