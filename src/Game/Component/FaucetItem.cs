/*
 * Runs a faucet that can be opened or closed, showing or hiding its water and outlet and looping a
 * water sound while open. Init offsets the handle and water depths, reads an optional open angle
 * from the item's script parameters and then applies the archived state. A quick touch picks an
 * animation direction and calls SetState at once. LateUpdate then eases the handle from the old
 * angle to the new one. PackData saves the current state as an int so Init can restore it.
 */
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class FaucetItem : WaterDispenserItem
    {
        public enum State
        {
            Close,  //关闭
            Open,   //打开
        }

        public enum Anim
        {
            Static, //静态
            Open,   //开
            Close,  //关
        }

        /// <summary>
        /// The handle angle for the closed state. OPEN_ANGLE defaults to -90 and can be replaced
        /// per item from script parameters.
        /// </summary>
        private const float CLOSE_ANGLE = 0f;
        public State state = State.Close;
        public Anim anim = Anim.Static;
        /// <summary>
        /// Not const because Init may overwrite it with a parsed integer, for example scriptParams
        /// "45" gives 45.
        /// </summary>
        private float OPEN_ANGLE = -90;
        /// <summary>
        /// Animation progress from 0 to 1, advanced at twice real time, so a swing lasts about 0.5
        /// seconds.
        /// </summary>
        private float animTimer;
        private float curVal;
        private float targetVal;
        private Transform faucet;

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            // The Faucet child is optional. Every use of it below is guarded, and LateUpdate
            // cancels any animation if it is missing.
            faucet = model.Find("Faucet");
            if(faucet != null)
            {
                // Nudges the handle and the water to different local depths so they never sit at
                // the same z.
                faucet.SetLocalZ(-0.00001f);
            }
            // The Water child is required here, because it is used without a null check.
            Transform water = model.Find("Water");
            water.SetLocalZ(0.00001f);
            if(!string.IsNullOrEmpty(itemData.scriptParams))
            {
                // scriptParams must be an integer string. int.Parse throws on anything else.
                OPEN_ANGLE = int.Parse(itemData.scriptParams);
            }
            // The outlet is hidden here directly because the state field starts as Close, so
            // SetState(Close) below returns early and does nothing.
            waterOutlet.gameObject.SetActive(false);
            SetState((State)data.state);
        }

        protected override void LateUpdate()
        {
            if (anim == Anim.Static)
                return;
            if(faucet == null)
            {
                anim = Anim.Static;
                return;
            }
            animTimer += Time.deltaTime * 2;
            // This sets the world-space Z rotation, not the local one. Lerp clamps the factor, so
            // the last frame lands exactly on targetVal.
            faucet.eulerAngles = new Vector3(0, 0, Mathf.Lerp(curVal, targetVal, animTimer));
            if (animTimer >= 1)
            {
                anim = Anim.Static;
            }
        }

        private void SetState(State val)
        {
            // Repeating the same state does nothing, which keeps the looping water sound from
            // being started twice.
            if (state == val)
                return;
            state = val;
            if (state == State.Open)
            {
                waterOutlet.gameObject.SetActive(true);
                model.Find("Water").SetObjectActive(true);
                if (faucet != null)
                {
                    // Snaps the handle to its end angle at once. When a touch started an
                    // animation, LateUpdate overrides this over the next frames, starting from
                    // curVal.
                    faucet.eulerAngles = new Vector3(0, 0, OPEN_ANGLE);
                }
                // The audio player fetched here is the one RemoveAudioPlayer releases on close,
                // which stops the looping sound.
                Manager.AudioManager.Instance.PlayAudio(Game.Const.AudioConst.WATER_2, true, GetAudioPlayer(true));
            }
            else
            {
                waterOutlet.gameObject.SetActive(false);
                model.Find("Water").SetObjectActive(false);
                if(faucet != null)
                {
                    faucet.eulerAngles = new Vector3(0, 0, CLOSE_ANGLE);
                }
                RemoveAudioPlayer();
            }
        }

        public override void QuicklyTouch(Main.Model.TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // Touches are ignored while a swing is still playing, so the direction cannot flip
            // halfway through.
            if (anim != Anim.Static)
                return;
            animTimer = 0;
            if(state == State.Close)
            {
                anim = Anim.Open;
                curVal = CLOSE_ANGLE;
                targetVal = OPEN_ANGLE;
                SetState(State.Open);
            }
            else if(state == State.Open)
            {
                anim = Anim.Close;
                curVal = OPEN_ANGLE;
                targetVal = CLOSE_ANGLE;
                SetState(State.Close);
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Game.Const.AttributeName.STATE] = (int)state;
        }
    }
}
