/*
 * Animates a spring ride. In Shake state, the seat and the front and back masks bob between their
 * rest height and UP_Y above it. The spring stretches up to 1.2 in step with the bob. Attaching or
 * releasing a child, and ResetState, go through CheckState. CheckState shakes while any child is
 * attached and stops otherwise, starting the looping audio or removing it. A quick touch with no
 * child starts a shake that ends itself after two bobs, and outside Shake any leftover height
 * sinks back to zero.
 */
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.Const;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
	public class KiddieRideItem : BaseItem
	{
		private State state;

		/// <summary>
		/// Peak bob height in local units; the ratio curY / UP_Y drives the spring scale.
		/// </summary>
		private float UP_Y = 0.1f;
		private Transform sitPoint;
		private Transform spring;

		private float sitPointY;
		private float frontY;
		private float backY;

		private bool isUp = true;
		private float curY;
		private bool isClickShake;
		private float clickShakeNum;

		public KiddieRideItem()
		{
		}

		public override void Init(ItemArchiveData data)
		{
			base.Init(data);
			sitPoint = model.Find("SitPoint");
			spring = model.Find("Spring");

			// Rest heights are captured once, so SetKiddieRideY offsets from them instead of
			// accumulating.
			sitPointY = sitPoint.localPosition.y;
			frontY = frontMask.localPosition.y;
			backY = backMask.localPosition.y;
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();
			if(state == State.Shake)
			{
				if(isUp)
				{
					// At a quarter unit per second, rising from 0 to 0.1 takes 0.4 s, so one full
					// bob lasts about 0.8 s.
					curY += Time.deltaTime / 4;
					if(curY >= UP_Y)
					{
						curY = UP_Y;
						isUp = false;
					}
				}
				else
				{
					curY -= Time.deltaTime / 4;
					if(curY <= 0)
					{
						curY = 0;
						isUp = true;
						if(isClickShake)
						{
							clickShakeNum++;
							// Counted at each return to the bottom, so a touch-started shake stops
							// after the second bob, about 1.6 s.
							if(clickShakeNum >= 2)
							{
								state = State.Static;
								RemoveAudioPlayer();
							}
						}
					}
				}
				SetKiddieRideY(curY);
				// Example: at curY 0.05 the spring scale is 1 + 0.2 * 0.5 = 1.1.
				SetSpringScaleY(1 + 0.2f * (curY / UP_Y));
			}
			else if(curY != 0)
			{
				curY -= Time.deltaTime / 4;
				if(curY <= 0)
				{
					curY = 0;
				}
				SetKiddieRideY(curY);
				SetSpringScaleY(1 + 0.2f * (curY / UP_Y));
			}
		}

		public override void QuicklyTouch(TouchEventData touchEventData)
		{
			base.QuicklyTouch(touchEventData);
			// Touch shaking applies only with no child; with a child, CheckState drives the shake
			// instead.
			if(childItems.Count < 1)
			{
				state = State.Shake;
				isClickShake = true;
				clickShakeNum = 0;
				Singleton<AudioManager>.Instance.PlayAudio(AudioConst.KIDDIE_RIDE, true, GetAudioPlayer(true));
			}
		}

		public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
		{
			bool result = base.AttachItem(item, depthType, attachType, updatePosition);
			if(result)
			{
				CheckState();
			}
			return result;
		}

		public override void ReleaseAttachItem(BaseItem item)
		{
			base.ReleaseAttachItem(item);
			CheckState();
		}

		public override void ResetState()
		{
			CheckState();
		}

		private void CheckState()
		{
			if(childItems.Count > 0)
			{
				SetState(State.Shake);
			}
			else
			{
				SetState(State.Static);
			}
		}

		private void SetState(State val)
		{
			state = val;
			if(state == State.Shake)
			{
				// Clearing isClickShake lets a ridden shake run until CheckState stops it, and the
				// bob restarts from the bottom.
				isClickShake = false;
				Singleton<AudioManager>.Instance.PlayAudio(AudioConst.KIDDIE_RIDE, true, GetAudioPlayer(true));
				curY = 0;
				isUp = true;
				SetSpringScaleY(1f);
				SetKiddieRideY(curY);
			}
			else
			{
				RemoveAudioPlayer();
			}
		}

		private void SetKiddieRideY(float y)
		{
			sitPoint.localPosition = new Vector3(sitPoint.localPosition.x, sitPointY + y, sitPoint.localPosition.z);
			frontMask.localPosition = new Vector3(frontMask.localPosition.x, frontY + y, frontMask.localPosition.z);
			backMask.localPosition = new Vector3(backMask.localPosition.x, backY + y, backMask.localPosition.z);
		}

		private void SetSpringScaleY(float y)
		{
			spring.localScale = new Vector3(1, y, 1);
		}

		public enum State
		{
			Static = 0,
			Shake = 1,
		}
	}
}
