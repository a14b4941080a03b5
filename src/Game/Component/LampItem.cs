/*
 * Switches a lamp's light object on and off and announces each change with a
 * "game.open_close_lamp" global event. The event carries the archive index, the on flag and, when
 * on, a float parsed from itemData.scriptParams. Init picks LightFront, or else LightBack, nudges
 * its z slightly, and restores the saved state. A quick touch toggles the state with a click sound
 * and also shows an effect when turning off. Without power, the state still changes, but the light
 * and events wait until HadEletric restores power; PackData saves the state.
 */
using System.Globalization;
using BasicScript.Component;
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.XH;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
	public class LampItem : BaseItem
	{
		public State state;
		private Transform lightTrans;
		private bool hadEletric = true;

		public LampItem()
		{
		}

		public override void Init(ItemArchiveData data)
		{
			base.Init(data);
			lightTrans = model.Find("LightFront");
			if(lightTrans == null)
			{
				lightTrans = model.Find("LightBack");
				// LightBack gets a tiny positive local z and LightFront a tiny negative one.
				XHTransform.SetLocalZ(lightTrans, 0.00001f);
			}
			else
			{
				XHTransform.SetLocalZ(lightTrans, -0.00001f);
			}
			SetState((State)data.state);
		}

		public override void QuicklyTouch(TouchEventData touchEventData)
		{
			base.QuicklyTouch(touchEventData);
			if(state == State.Close)
			{
				// clickSound[0] is used when opening and clickSound[1] when closing; a null or
				// shorter array falls back to the shared lamp sound.
				if(itemData.clickSound != null && itemData.clickSound.Length > 0)
				{
					Singleton<AudioManager>.Instance.PlaySound(itemData.clickSound[0]);
				}
				else
				{
					Singleton<AudioManager>.Instance.PlaySound(Game.Const.AudioConst.LAMP_OPEN_CLOSE);
				}
				SetState(State.Open);
			}
			else
			{
				if(itemData.clickSound != null && itemData.clickSound.Length > 1)
				{
					Singleton<AudioManager>.Instance.PlaySound(itemData.clickSound[1]);
				}
				else
				{
					Singleton<AudioManager>.Instance.PlaySound(Game.Const.AudioConst.LAMP_OPEN_CLOSE);
				}
				if(!string.IsNullOrEmpty(itemData.effect) && lightTrans != null)
				{
					Singleton<EffectManager>.Instance.ShowEffect(Game.Const.PathConst.EFFECT + itemData.effect, lightTrans.position + new Vector3(0, 0, -0.00001f), 2);
				}
				SetState(State.Close);
			}
		}

		/// <summary>
		/// Empty override; the lamp plays its own sounds in QuicklyTouch.
		/// </summary>
		public override void PlayClickSound()
		{
		}

		public void SetState(State val)
		{
			state = val;
			// state is stored before these checks, so a missing light or no power still records
			// the new state for PackData and HadEletric.
			if(lightTrans == null)
			{
				return;
			}
			if(!hadEletric)
			{
				return;
			}
			if(state == State.Close)
			{
				lightTrans.gameObject.SetActive(false);
				GlobalEventSystem.Fire(new BaseEvent("game.open_close_lamp", new object[]{archiveData.index, false}));
			}
			else
			{
				lightTrans.gameObject.SetActive(true);
				// scriptParams must parse as an invariant-culture float such as "1.5", or
				// float.Parse throws.
				GlobalEventSystem.Fire(new BaseEvent("game.open_close_lamp", new object[]{archiveData.index, true, float.Parse(itemData.scriptParams, CultureInfo.InvariantCulture)}));
			}
		}

		public void HadEletric(bool val)
		{
			// Repeating the current value does nothing, so events fire only on a real power
			// change.
			if(hadEletric == val)
			{
				return;
			}
			hadEletric = val;
			// Only an open lamp's light follows the power; a closed lamp stays dark either way.
			if(state == State.Open)
			{
				if(hadEletric)
				{
					lightTrans.gameObject.SetActive(true);
					GlobalEventSystem.Fire(new BaseEvent("game.open_close_lamp", new object[]{archiveData.index, true, float.Parse(itemData.scriptParams, CultureInfo.InvariantCulture)}));
				}
				else
				{
					lightTrans.gameObject.SetActive(false);
					GlobalEventSystem.Fire(new BaseEvent("game.open_close_lamp", new object[]{archiveData.index, false}));
				}
			}
		}

		public override void PackData(JSONObject obj)
		{
			base.PackData(obj);
			obj[Game.Const.AttributeName.STATE] = (int) state;
		}

		public enum State
		{
			Close = 0,
			Open = 1,
		}
	}
}
