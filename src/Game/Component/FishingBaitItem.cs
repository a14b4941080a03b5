/*
 * Runs a fishing bait that sinks into water, waits, can spawn a catch item, and then rises back.
 * StartFishing is called by a touch on the bait or from the rod. It starts a timed state machine
 * in LateUpdate: Down, StayDown, Create, Up, and back to None. Each phase lasts about one second,
 * measured by the shared animTimer, which is reset at every phase change. ResetState marks the
 * bait as in water at a fixed height and spawns its water line. PackData saves the resting y
 * recorded at reset.
 */
using Game.Core;
using Game.Main;
using Game.Main.Model;
using Game.Main.View;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class FishingBaitItem : BaseItem
    {
        public enum Anim
        {
            None,
            Down,   //落水
            StayDown,   //沉底
            Create, //生成
            Up  //重出
        }

        public Anim anim;
        /// <summary>
        /// Makes sure the splash sound plays only once per dive. StartFishing clears it.
        /// </summary>
        private bool isPlaySound;
        private float animTimer;
        /// <summary>
        /// Fixed heights in world units. The bait moves between MAX_Y 1.6 and MIN_Y 0.8, and the
        /// water line sits at 1.1, whatever the bait's saved y was.
        /// </summary>
        private const float WATER_HEIGHT = 1.1f;
        private const float MIN_Y = 0.8f;
        private const float MAX_Y = 1.6f;
        /// <summary>
        /// The y recorded in ResetState. It is saved instead of the live y, which changes during
        /// the dive.
        /// </summary>
        private float originalY;
        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if(anim != Anim.None)
            {
                if(anim == Anim.Down)
                {
                    animTimer += Time.deltaTime;
                    // Moves from 1.6 down to 0.8 over one second, for example y = 1.2 at animTimer
                    // 0.5.
                    transform.SetY(Mathf.Lerp(MAX_Y, MIN_Y, animTimer));
                    // The splash is timed to about 0.6 seconds into the fall, when the bait has
                    // dropped to about 1.12, near the water line at 1.1.
                    if(!isPlaySound && animTimer > 0.6f)
                    {
                        Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.FISHING_ROD_1);
                        isPlaySound = true;
                    }
                    if(animTimer >= 1)
                    {
                        animTimer = 0;
                        anim = Anim.StayDown;
                    }
                }
                else if(anim == Anim.StayDown)
                {
                    animTimer += Time.deltaTime;
                    if(animTimer >= 1)
                    {
                        animTimer = 0;
                        anim = Anim.Create;
                        // The spawn happens once, on the frame that leaves StayDown. It is skipped
                        // when the item has already created its quota of createAmount, but the
                        // phases still run.
                        if (archiveData.createIndexs.Count < itemData.createAmount)
                        {
                            BaseItem item = Scene.Instance.CreateItem(itemData.createIds[UnityEngine.Random.Range(0, itemData.createIds.Length)], transform.position);
                            if (item != null)
                            {
                                Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.EXPLODE);
                                Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.EXPLODE_1, item.transform.position + new Vector3(0, 0.4f, -0.0004f), 1f);
                                Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0.2f, -0.0004f), 3);
                                // The catch hangs on the bait at its place point. Because the bait
                                // then has a child, StartFishing refuses until the catch is taken
                                // off.
                                AttachItem(item, DepthType.Front, AttachType.PlacePoint, true);
                                // Records the catch against this bait's creation count, which is
                                // what the quota checks compare with.
                                AddCreateItem(item);
                                depthSystem.SortBaseNode();
                            }
                        }
                    }
                }
                else if(anim == Anim.Create)
                {
                    animTimer += Time.deltaTime;
                    if(animTimer >= 1)
                    {
                        animTimer = 0;
                        anim = Anim.Up;
                    }
                }                
                else if(anim == Anim.Up)
                {
                    animTimer += Time.deltaTime;
                    // The reverse of the Down lerp, from 0.8 back to 1.6. The bait is not returned
                    // to originalY.
                    transform.SetY(Mathf.Lerp(MIN_Y, MAX_Y, animTimer));
                    if (animTimer >= 1)
                    {
                        animTimer = 0;
                        anim = Anim.None;
                    }
                }
            }  
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.BTN_1);
            StartFishing();
        }

        public void StartFishing()
        {
            // Ignored mid-animation or while a previous catch is still attached.
            if (anim != Anim.None || childItems.Count > 0)
                return;
            // When the quota is used up, the dive does not start and only the error sound plays.
            if(archiveData.createIndexs.Count >= itemData.createAmount)
            {
                Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.ERROR);
            }
            else
            {
                anim = Anim.Down;
                animTimer = 0;
            }
            isPlaySound = false;
        }

        public override void ResetState()
        {
            base.ResetState();
            originalY = transform.position.y;
            // Puts the bait in the water at height 1.1 and pushes that height to the shader before
            // the water line is created.
            inWater = true;
            waterHeight = WATER_HEIGHT;
            SetShaderWaterHeight(waterHeight);
            AddWaterLine();
        }

        protected override void AddWaterLine()
        {
            // Creates the pooled wave effect only once per bait, at the bait's x and the water
            // height. z is 0 because the two-argument Vector3 constructor is used.
            if(waterLine == null)
            {
                waterLine = Manager.GamePoolManager.Instance.Spawn(Const.PathConst.EFFECT + Const.EffectConst.WATER_WAVE);
                waterLine.position = new Vector3(transform.position.x, waterHeight);
                waterLine.localScale = new Vector3(1, 1, 1);
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            obj[Const.AttributeName.Y] = originalY;
        }
    }
}
