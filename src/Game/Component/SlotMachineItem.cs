/*
 * Runs a three-reel slot machine. A quick touch while idle picks the outcome up front, with a 38%
 * chance that all three reels share one icon, and LateUpdate then animates that outcome. The reels
 * start in a staggered cascade; each accelerates, slows down and keeps recycling its sprites from
 * bottom to top, swapping in the chosen icon near the end of the roll. When the third reel reaches
 * ROLL_TIME, every reel snaps to its rest layout. A losing spin stops at once, while a winning one
 * waits half a second and spawns the item named by the winning icon, with blinking lights and a
 * squash-and-stretch shake running alongside.
 */
using System.Collections.Generic;
using BasicScript.Component;
using Game.Core;
using Game.Manager;
using Game.Const;
using Game.Main.Model;
using Game.Main.View;
using Game.XH;
using UnityEngine;
using SimpleJSON;

namespace Game.Component
{
    public class SlotMachineItem : BaseItem
    {
        /// <summary>
        /// Static means idle: LateUpdate returns at once, and a quick touch starts a spin only in
        /// this state.
        /// </summary>
        public enum Anim
        {
            Static,
            Roll,
            Success,
        }

        /// <summary>
        /// Speeds are in timer units per second, where one unit scrolls a reel by one icon, or 0.5
        /// local units.
        /// </summary>
        private const float MIN_SPEED = 2f;
        private const float MAX_SPEED = 7.8f;
        /// <summary>
        /// Distance in icons that each reel travels before it stops; AddTimer clamps to it.
        /// </summary>
        private const float ROLL_TIME = 39;
        /// <summary>
        /// Local Y of a reel at rest; UpdateLine offsets from it and ResetLine restores it.
        /// </summary>
        private const float LINE_Y = 2.47f;

        private Anim anim;
        /// <summary>
        /// Per-reel state: NewIcon is the index into itemIcons the reel stops on, Timer is the
        /// distance travelled, Counter is the number of sprite recycles done, and SpeedUp tells
        /// whether the reel is still accelerating.
        /// </summary>
        private Transform line1;
        private SpriteRenderer[] line1Sprites;
        private int line1NewIcon;
        private float line1Y;
        private float line1Timer;
        private float line1Speed;
        private bool line1SpeedUp;
        private int line1Counter;
        private Transform line2;
        private SpriteRenderer[] line2Sprites;
        private int line2NewIcon;
        private float line2Y;
        private float line2Timer;
        private float line2Speed;
        private bool line2SpeedUp;
        private int line2Counter;
        private Transform line3;
        private SpriteRenderer[] line3Sprites;
        private int line3NewIcon;
        private float line3Y;
        private float line3Timer;
        private float line3Speed;
        private bool line3SpeedUp;
        private int line3Counter;

        /// <summary>
        /// Filled on the first spin by InitParams from the children of "Items"; a child's transform
        /// name also serves as the id of the item to create.
        /// </summary>
        private SpriteRenderer[] itemIcons;
        /// <summary>
        /// Empty after a losing draw; a non-empty value marks a winning spin until the payout
        /// clears it.
        /// </summary>
        private string createItemId;
        private FrameAnimation successAnim;
        private FrameAnimation leftLight;
        private FrameAnimation rightLight;
        /// <summary>
        /// Fetched again from LightTop1..3 on every spin and cycled every 0.2 s while not idle.
        /// </summary>
        private FrameAnimation[] topLights;
        private Transform lightTrans;
        private float lightTimer;
        private int topLightIndex;
        /// <summary>
        /// The shake has two stages of about 1/6 s each, because shakeTimer grows at 6 per second
        /// up to 1.
        /// </summary>
        private bool isShake;
        private int shakeStage;
        private float shakeTimer;

        public SlotMachineItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            // The small local z offsets stack these children in a fixed order, from BackMask2 at
            // +0.00001 through BackMask1 and Mask to Light at -0.00003.
            var mask = model.Find("Mask");
            XHTransform.SetLocalZ(mask, -0.00002f);

            lightTrans = model.Find("Light");
            XHTransform.SetLocalZ(lightTrans, -0.00003f);
            leftLight = lightTrans.Find("LightLeft").GetComponent<FrameAnimation>();
            rightLight = lightTrans.Find("LightRight").GetComponent<FrameAnimation>();
            successAnim = lightTrans.GetComponent<FrameAnimation>();

            var backMask1 = model.Find("BackMask1");
            XHTransform.SetLocalZ(backMask1, -0.00001f);
            var backMask2 = model.Find("BackMask2");
            XHTransform.SetLocalZ(backMask2, 0.00001f);

            line1 = model.Find("Line1");
            line2 = model.Find("Line2");
            line3 = model.Find("Line3");
        }

        protected override void LateUpdate()
        {
            // Skipping all work while Static also freezes the top-light cycle between spins.
            if (anim == Anim.Static)
            {
                return;
            }
            else if (isShake)
            {
                shakeTimer += Time.deltaTime * 6;
                if (shakeTimer >= 1)
                {
                    shakeTimer = 1;
                }
                // Stage 0 widens X to 1.05 and flattens Y to 0.95. Stage 1 swings X to 0.95 while
                // Y returns to 1, then the scale snaps to 1 and the colliders disabled at touch
                // come back on, after about a third of a second rather than at the end of the
                // roll.
                if (shakeStage == 0)
                {
                    XHTransform.SetLocalScaleXY(model, 1.0f + 0.05f * shakeTimer / 1, 1.0f - 0.05f * shakeTimer / 1);
                }
                else
                {
                    XHTransform.SetLocalScaleXY(model, 1.05f - 0.1f * shakeTimer / 1, 0.95f + 0.05f * shakeTimer / 1);
                }
                if (shakeTimer >= 1)
                {
                    shakeStage++;
                    shakeTimer = 0;
                    if (shakeStage > 1)
                    {
                        isShake = false;
                        SetAllCollidersEnabled(true);
                        XHTransform.SetLocalScaleXY(model, 1, 1);
                    }
                }
            }

            // Reels cascade: reel 2 starts once reel 1 has travelled 3.5 icons, and reel 3 once
            // reel 2 has. Timers clamp at ROLL_TIME, so these conditions stay true once met, and
            // finished reels keep being updated while standing still.
            if (anim == Anim.Roll)
            {
                // 线1
                AddSpeed(ref line1Speed, ref line1SpeedUp);
                AddTimer(ref line1Timer, line1Speed);
                UpdateLine(line1, line1Sprites, line1NewIcon, line1Y, line1Timer, ref line1Counter);
                
                if (line1Timer > 3.5f)
                {
                    // 线2
                    AddSpeed(ref line2Speed, ref line2SpeedUp);
                    AddTimer(ref line2Timer, line2Speed);
                    UpdateLine(line2, line2Sprites, line2NewIcon, line2Y, line2Timer, ref line2Counter);

                    if (line2Timer > 3.5f)
                    {
                        // 线3
                        AddSpeed(ref line3Speed, ref line3SpeedUp);
                        AddTimer(ref line3Timer, line3Speed);
                        UpdateLine(line3, line3Sprites, line3NewIcon, line3Y, line3Timer, ref line3Counter);

                        // Only reel 3 is tested because it starts last and all reels follow the
                        // same speed curve, so it is the last to reach ROLL_TIME.
                        if (line3Timer >= ROLL_TIME)
                        {
                            ResetLine(line1);
                            ResetLine(line2);
                            ResetLine(line3);

                            if (string.IsNullOrEmpty(createItemId))
                            {
                                StopAnim();
                                AudioManager.Instance.PlaySound(AudioConst.SLOT_MACHINE_FAILURE, 0);
                            }
                            else
                            {
                                // line1Timer is reused as the half-second delay before the win is
                                // paid out.
                                anim = Anim.Success;
                                line1Timer = 0;
                            }
                        }
                    }
                }
            }
            else if (anim == Anim.Success)
            {
                line1Timer += Time.deltaTime;
                // Clearing createItemId right after the payout makes it happen only once per spin.
                if (line1Timer > 0.5f && !string.IsNullOrEmpty(createItemId))
                {
                    AudioManager.Instance.PlaySound(AudioConst.SLOT_MACHINE_SUCCESS, 0);

                    CreateGashapon();

                    createItemId = string.Empty;
                    StopAnim();
                }
            }

            // Every 0.2 s the next of the three top lights plays, wrapping from index 2 back to 0.
            lightTimer += Time.deltaTime;
            if (lightTimer >= 0.2f)
            {
                lightTimer = 0;
                topLightIndex++;
                if (topLightIndex >= topLights.Length)
                {
                    topLightIndex = 0;
                }
                topLights[topLightIndex].Play();
            }
        }

        /// <summary>
        /// Returns to idle: the side lights are rewound to their first frame, and the looping roll
        /// audio obtained through GetAudioPlayer is removed; the top lights are left as they are.
        /// </summary>
        private void StopAnim()
        {
            anim = Anim.Static;
            leftLight.Stop();
            leftLight.GotoFirstFrame();
            rightLight.Stop();
            rightLight.GotoFirstFrame();

            RemoveAudioPlayer();
        }

        /// <summary>
        /// Undoes the scroll. The reel goes back to LINE_Y and its first three children, in sibling
        /// order, go to 0.5, 0 and -0.5, so the sprite that UpdateLine left at sibling index 1
        /// shows in the middle row.
        /// </summary>
        private void ResetLine(Transform line)
        {
            XHTransform.SetLocalY(line, LINE_Y);   // 2.47

            int count = line.childCount;
            for (int i = 0; i < count; i++)
            {
                var trans = line.GetChild(i);
                if (i == 0)
                {
                    XHTransform.SetLocalY(trans, 0.5f);
                }
                else if (i == 1)
                {
                    XHTransform.SetLocalY(trans, 0);
                }
                else if (i == 2)
                {
                    XHTransform.SetLocalY(trans, -0.5f);
                }
            }
        }

        /// <summary>
        /// Speed ramps up at 6 units/s² until MAX_SPEED, then down at 1 unit/s² until it holds at
        /// MIN_SPEED. From 0, the climb takes 1.3 s and covers about 5.1 icons, and the descent
        /// takes 5.8 s and covers about 28.4, so the last ~5.5 icons run at speed 2 and a reel
        /// stops after roughly 9.8 s.
        /// </summary>
        private void AddSpeed(ref float speed, ref bool isSpeedUp)
        {
            if (isSpeedUp)
            {
                if (speed < MAX_SPEED)
                {
                    speed += Time.deltaTime * 6;
                    if (speed >= MAX_SPEED)
                    {
                        speed = MAX_SPEED;
                        isSpeedUp = false;
                    }
                }
            }
            else
            {
                if (speed > MIN_SPEED)
                {
                    speed -= Time.deltaTime;
                    if (speed <= MIN_SPEED)
                    {
                        speed = MIN_SPEED;
                    }
                }
            }
        }

        /// <summary>
        /// Adds speed × deltaTime to the travel and clamps it at ROLL_TIME, after which the reel no
        /// longer moves.
        /// </summary>
        private void AddTimer(ref float timer, float speed)
        {
            if (timer < ROLL_TIME)
            {
                timer += Time.deltaTime * speed;
                if (timer >= ROLL_TIME)
                {
                    timer = ROLL_TIME;
                }
            }
        }

        /// <summary>
        /// The reel slides down 0.5 per timer unit, so timer 10 gives a local Y of 2.47 - 5. Once
        /// per whole unit, when the fraction passes 0.4, the bottom child is moved just above the
        /// top one and made the first sibling, so three sprites loop endlessly; counter limits this
        /// to one recycle per unit.
        /// </summary>
        private void UpdateLine(Transform line, SpriteRenderer[] sprites, int newIcon, float y, float timer, ref int counter)
        {
            y = -(timer / 2);
            XHTransform.SetLocalY(line, y + LINE_Y);  // 2.47
            if (timer % 1 >= 0.4 && counter < (int)timer)
            {
                var child1 = line.GetChild(0);
                var child3 = line.GetChild(2);
                child3.localPosition = new Vector3(0, child1.localPosition.y + 0.5f, 0);
                child3.SetSiblingIndex(0);

                ChangeIcon(child3, sprites, timer, newIcon);

                ++counter;
            }
        }

        /// <summary>
        /// Icons change only in the last units. At unit 37 the recycled sprite becomes the reel's
        /// chosen icon, and the recycle during unit 38 pushes it to sibling index 1, which
        /// ResetLine puts in the middle row. At units 35 and 36 the recycled sprite gets a random
        /// icon whose sprite is not already on the reel, while earlier recycles keep their sprite.
        /// </summary>
        private void ChangeIcon(Transform item, SpriteRenderer[] sprites, float timer, int newIcon)
        {
            if ((int)timer == 37)
            {
                item.GetComponent<SpriteRenderer>().sprite = itemIcons[newIcon].sprite;
            }
            else if ((int)timer == 36 || (int)timer == 35)
            {
                var list = new List<SpriteRenderer>();
                for (int i = 0; i < itemIcons.Length; ++i)
                {
                    bool onLine = false;
                    for (int j = 0; j < sprites.Length; ++j)
                    {
                        // Icons are matched by sprite name, not by renderer reference.
                        if (itemIcons[i].sprite.name.Equals(sprites[j].sprite.name))
                        {
                            onLine = true;
                            break;
                        }
                    }
                    if (!onLine)
                    {
                        list.Add(itemIcons[i]);
                    }
                }
                item.GetComponent<SpriteRenderer>().sprite = list[Random.Range(0, list.Count)].sprite;
            }
        }

        /// <summary>
        /// Spawns only while archiveData.createIndexs holds fewer entries than
        /// itemData.createAmount and createIds is set; the success sound before this call plays
        /// either way. The new item is placed 0.61 above the machine, attached in front and
        /// registered through AddCreateItem.
        /// </summary>
        private void CreateGashapon()
        {
            if (!string.IsNullOrEmpty(createItemId)
                && itemData.createIds != null
                && archiveData.createIndexs.Count < itemData.createAmount
                )
            {
                var item = Scene.Instance.CreateItem(createItemId, transform.position + new Vector3(-0.03f, 0.61f), 0);
                AttachItem(item, DepthType.Ahead, AttachType.Place, false);
                item.depthSystem.SortBaseNode();
                AddCreateItem(item);

                AudioManager.Instance.PlaySound(AudioConst.EXPLODE, 0);
                EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, item.transform.position + new Vector3(0, 0.8f, -0.0004f), 1);
                EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, item.transform.position + new Vector3(0, 0.6f, -0.0004f), 3);
            }
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // Base touch handling runs even mid-spin; only starting a new spin is blocked.
            if (anim != Anim.Static)
            {
                return;
            }

            // Colliders stay off until the shake in LateUpdate finishes.
            SetAllCollidersEnabled(false);

            model.Find("Rocker").GetComponent<FrameAnimation>().Play();
            AudioManager.Instance.PlaySound(AudioConst.SLOT_MACHINE_1, 0);
            AudioManager.Instance.PlayAudio(AudioConst.SLOT_MACHINE_2, true, GetAudioPlayer(true));
            // Must run before the draw below, which reads itemIcons.Length.
            InitParams();
            anim = Anim.Roll;

            line1Timer = 0;
            line2Timer = 0;
            line3Timer = 0;

            // Starting at -1 lets the first recycle fire within unit 0, because -1 < (int)0.4.
            line1Counter = -1;
            line2Counter = -1;
            line3Counter = -1;

            line1Y = 0;
            line2Y = 0;
            line3Y = 0;

            line1Speed = 0;
            line2Speed = 0;
            line3Speed = 0;

            line1SpeedUp = true;
            line2SpeedUp = true;
            line3SpeedUp = true;

            isShake = true;
            shakeTimer = 0;
            shakeStage = 0;

            leftLight.Play();
            rightLight.Play();
            lightTimer = 0;
            topLights = new FrameAnimation[3];
            topLightIndex = 0;
            for (int i = 0; i < 3; i++)
            {
                topLights[i] = lightTrans.Find("LightTop" + (i + 1)).GetComponent<FrameAnimation>();
            }
            topLights[0].Play();

            bool success = false;
            // Random.Range(0, 100) yields 0 to 99, so the values 0 to 37 win: 38 chances in 100.
            if (Random.Range(0, 100) < 38)
            {
                success = true;
            }
            createItemId = string.Empty;
            if (success)
            {
                line1NewIcon = Random.Range(0, itemIcons.Length);
                line2NewIcon = line1NewIcon;
                line3NewIcon = line1NewIcon;
                createItemId = itemIcons[line1NewIcon].transform.name;
            }
            else
            {
                // On a loss, reel 2 or reel 3, chosen 50/50, is forced to differ from reel 1 while
                // the other is drawn freely, so the three reels can never all match.
                line1NewIcon = Random.Range(0, itemIcons.Length);
                if (Random.Range(0, 100) < 50)
                {
                    line2NewIcon = GetRandomIndex(0, itemIcons.Length, line1NewIcon);
                    line3NewIcon = Random.Range(0, itemIcons.Length);
                }
                else
                {
                    line2NewIcon = Random.Range(0, itemIcons.Length);
                    line3NewIcon = GetRandomIndex(0, itemIcons.Length, line1NewIcon);
                }
            }
        }

        /// <summary>
        /// Draws again until the result differs from except, so it needs at least two values in
        /// [min, max).
        /// </summary>
        private int GetRandomIndex(int min, int max, int except)
        {
            var index = Random.Range(min, max);
            if (index == except)
            {
                return GetRandomIndex(min, max, except);
            }
            return index;
        }

        /// <summary>
        /// Builds the caches only on the first spin, while itemIcons is null; later spins reuse
        /// them.
        /// </summary>
        private void InitParams()
        {
            if (itemIcons == null)
            {
                var items = model.Find("Items");
                int count = items.childCount;
                itemIcons = new SpriteRenderer[count];
                for (int i = 0; i < count; i++)
                {
                    itemIcons[i] = items.GetChild(i).GetComponent<SpriteRenderer>();
                }

                InitLine(line1, out line1Sprites);
                InitLine(line2, out line2Sprites);
                InitLine(line3, out line3Sprites);
            }
        }

        /// <summary>
        /// Caches each child's SpriteRenderer in child order; ChangeIcon reads their sprite names.
        /// </summary>
        private void InitLine(Transform line, out SpriteRenderer[] lineSprites)
        {
            int count = line.childCount;
            lineSprites = new SpriteRenderer[count];
            for (int i = 0; i < count; i++)
            {
                lineSprites[i] = line.GetChild(i).GetComponent<SpriteRenderer>();
            }
        }
    }
}
