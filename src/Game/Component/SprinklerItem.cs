/*
 * Toggleable sprinkler that makes nearby mounds grow. The first time it is switched on, it
 * box-casts for mound items around it and keeps that list. While it is open, every 3 to 4 seconds
 * it asks the mounds in turn to grow and moves the first one that did to the back of the list, so
 * growth rotates among them. Switching it off stops the effect and pauses growth.
 */
using System.Collections.Generic;
using BasicScript.Component;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using UnityEngine;
using SimpleJSON;

namespace Game.Component
{
    public class SprinklerItem : BaseItem
    {
        private enum State
        {
            Close,
            Open,
        }

        /// <summary>
        /// Starts as Close, the enum's default value.
        /// </summary>
        private State state;

        private List<MoundItem> mounds;

        /// <summary>
        /// Counts up to waitTimer, a random 3 to 4 s interval drawn again after each growth
        /// attempt.
        /// </summary>
        private float timer;

        private float waitTimer;

        public SprinklerItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (state == State.Open)
            {
                timer += Time.deltaTime;
                if (timer >= waitTimer)
                {
                    timer = 0;
                    ResetWaitTimer();
                    if (mounds != null)
                    {
                        int index = -1;
                        // The first GrowUp that returns true ends the search, and mounds that
                        // return false are skipped this round. With A, B, C where A grows, the
                        // list becomes B, C, A, so B is tried first next time.
                        for (int i = 0; i < mounds.Count; ++i)
                        {
                            if (mounds[i].GrowUp())
                            {
                                index = i;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            var mound = mounds[index];
                            mounds.RemoveAt(index);
                            mounds.Add(mound);
                        }
                    }
                }
            }
        }

        private void ResetWaitTimer()
        {
            waitTimer = Random.Range(3f, 4f);
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);

            if (state == State.Close)
            {
                state = State.Open;
                timer = 0;
                ResetWaitTimer();

                // The scan runs only on the first opening, so mounds placed later are not added.
                // The box is 7.22 by 1.86, centred one unit above the sprinkler and limited to the
                // item layer, and each hit is resolved to the BaseItem on the collider's parent.
                if (mounds == null)
                {
                    mounds = new List<MoundItem>();
                    var checkPos = transform.position + new Vector3(0, 1);
                    var size = new Vector2(7.22f, 1.86f);
                    var raycasts = Physics2D.BoxCastAll(checkPos, size, 0, Vector2.zero, 15, 1 << LayerConst.ITEM);
                    if (raycasts.Length > 0)
                    {
                        for (int i = 0; i < raycasts.Length; ++i)
                        {
                            var ray = raycasts[i];
                            if (ray.collider != null && ray.collider.transform != null && ray.collider.transform.parent != null)
                            {
                                var item = ray.collider.transform.parent.GetComponent<BaseItem>();
                                if (item != null && item.itemData.scriptType == ItemScriptTypeConst.MOUND)
                                {
                                    mounds.Add((MoundItem)item);
                                }
                            }
                        }
                    }
                }

                PlayDragEffect(-0.0004f);
            }
            else
            {
                state = State.Close;
                StopDragEffect();
            }
        }
    }
}
