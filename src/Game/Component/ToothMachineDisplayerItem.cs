/*
 * Drives a tooth-machine screen that plays one of three timed mini-game animations, chosen by the
 * item type of the first tooth tool registered through AddToothTool and dropped through
 * RemoveToothTool. Init gathers each game's sprites from child objects whose names contain "Hole",
 * "Tile" or "Mask", and child order becomes play order. While a game is shown and a tool is
 * present, LateUpdate feeds frame time into the active game. Game 1 fades holes in one by one,
 * game 2 fades tiles in and then swaps to a finished picture, and game 3 fades masks out.
 * Finishing plays a sound, removes the tool audio player and spawns a pooled blink effect, and
 * changing the game type resets that game.
 */
using System;
using System.Collections.Generic;
using BasicScript.Component;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class ToothMachineDisplayerItem : BaseItem
    {
        /// <summary>
        /// Tools currently inside a mouth, in arrival order. Only element 0 decides which game
        /// runs, so removing it hands control to the next tool.
        /// </summary>
        private List<BaseItem> toothTools = new List<BaseItem>();
        private Transform game1;
        private Transform game2;
        private Transform game3;
        /// <summary>
        /// Filled once in Init in child order; that order is the order in which sprites light up or
        /// fade.
        /// </summary>
        private List<SpriteRenderer> game1Sprites = new List<SpriteRenderer>();
        private List<SpriteRenderer> game2Sprites = new List<SpriteRenderer>();
        private List<SpriteRenderer> game3Sprites = new List<SpriteRenderer>();

        private int type; //0-基础状态 1-Game1 2-Game2 3-Game3
        /// <summary>
        /// Pooled blink effect from the last finished game, kept so it can be despawned when the
        /// type changes or another game finishes.
        /// </summary>
        private Transform efc;

        //Game
        private int game1Index;
        /// <summary>
        /// Index of the sprite being animated plus its 0..1 progress. The index reaching the sprite
        /// count marks the game finished and freezes further progress until a reset.
        /// </summary>
        private float game1Progress;

        private Transform game2Sprite;
        private Transform game2CompleteSprite;
        private int game2Index;
        private float game2Progress;

        private Transform game3CompleteSprite;
        private int game3Index;
        private float game3Progress;

        public ToothMachineDisplayerItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            var display = model.Find("Displayer");
            game1 = display.Find("Game1");
            game1.SetLocalZ(-0.00001f);
            game2 = display.Find("Game2");
            game2.SetLocalZ(-0.00001f);
            game3 = display.Find("Game3");
            game3.SetLocalZ(-0.00001f);

            var count = game1.childCount;
            for (var i = 0; i < count; i++)
            {
                var item = game1.GetChild(i);
                if (item.name.Contains("Hole"))
                {
                    game1Sprites.Add(item.GetComponent<SpriteRenderer>());
                }
            }

            count = game2.childCount;
            for (var i = 0; i < count; i++)
            {
                var item = game2.GetChild(i);
                if (item.name.Contains("Tile"))
                {
                    game2Sprites.Add(item.GetComponent<SpriteRenderer>());
                }
            }

            game2Sprite = game2.Find("Sprite");
            game2CompleteSprite = game2.Find("CompleteSprite");

            count = game3.childCount;
            for (var i = 0; i < count; i++)
            {
                var item = game3.GetChild(i);
                if (item.name.Contains("Mask"))
                {
                    game3Sprites.Add(item.GetComponent<SpriteRenderer>());
                }
            }

            game3CompleteSprite = game3.Find("CompleteSprite");
        }

        protected override void LateUpdate()
        {
            // Frame time becomes game progress only while a game is selected. AddProgress repeats
            // the type check and also requires a live first tool.
            if (type != 0)
            {
                AddProgress(Time.deltaTime);
            }
        }

        public void AddProgress(float val)
        {
            // A destroyed first tool halts every game without changing the type.
            if (type != 0 && toothTools.Count > 0 && toothTools[0] != null)
            {
                if (type == 1)
                {
                    AddGame1Progress(val);
                }
                else if (type == 2)
                {
                    AddGame2Progress(val);
                }
                else if (type == 3)
                {
                    AddGame3Progress(val);
                }
            }
        }

        public void AddToothTool(BaseItem item)
        {
            // Contains blocks duplicates when a tool re-enters a mouth, but the type check still
            // runs, so the drag sound is requested again.
            if (!toothTools.Contains(item))
            {
                toothTools.Add(item);
            }

            CheckDisplayerType();
        }

        public void RemoveToothTool(BaseItem item)
        {
            toothTools.Remove(item);
            CheckDisplayerType();
        }

        public void CheckDisplayerType()
        {
            // With no tools the screen returns to type 0, which hides all three game roots, and
            // the tool audio player is removed.
            if (toothTools.Count < 1)
            {
                SetDisplayerType(0);
                RemoveAudioPlayer();
            }
            else if (toothTools[0] != null)
            {
                // Only the first tool's item type is checked. Any other item type leaves the
                // current game unchanged, though its drag sound is still played.
                if (toothTools[0].itemData.type == ItemTypeConst.TOOTH_TOOL_1)
                {
                    SetDisplayerType(1);
                }
                else if (toothTools[0].itemData.type == ItemTypeConst.TOOTH_TOOL_2)
                {
                    SetDisplayerType(2);
                }
                else if (toothTools[0].itemData.type == ItemTypeConst.TOOTH_TOOL_3)
                {
                    SetDisplayerType(3);
                }

                PlayAudio(toothTools[0].itemData.dragSound);
            }
        }

        private void PlayAudio(string[] sounds)
        {
            // A null list is skipped; a non-null one needs at least one entry, because only
            // sounds[0] is played, on the player from GetAudioPlayer(true).
            if (sounds != null)
            {
                Singleton<AudioManager>.Instance.PlayAudio(sounds[0], true, GetAudioPlayer(true));
            }
        }

        public void SetDisplayerType(int type)
        {
            // Re-selecting the same type returns early, so progress survives a swap between two
            // tools of the same type.
            if (this.type == type)
            {
                return;
            }

            this.type = type;
            // Type 0 only hides the roots and resets no game.
            ResetEfc();

            game1.gameObject.SetActive(type == 1);
            game2.gameObject.SetActive(type == 2);
            game3.gameObject.SetActive(type == 3);

            if (type == 1)
            {
                ResetGame1();
            }
            else if (type == 2)
            {
                ResetGame2();
            }
            else if (type == 3)
            {
                ResetGame3();
            }
        }

        private void ResetEfc()
        {
            if (efc != null)
            {
                Singleton<GamePoolManager>.Instance.Despawn(efc);
                efc = null;
            }
        }

        private void ResetGame1()
        {
            for (var i = 0; i < game1Sprites.Count; i++)
            {
                game1Sprites[i].gameObject.SetActive(false);
            }

            game1Index = 0;
            game1Progress = 0;
        }

        private void AddGame1Progress(float val)
        {
            // Once every hole is shown the game stays finished until a type change calls
            // ResetGame1.
            if (game1Index >= game1Sprites.Count)
            {
                return;
            }

            // Half of the elapsed time is added, so each hole fades in over two seconds; three
            // holes take six seconds in all.
            game1Progress += val / 2;
            game1Sprites[game1Index].color = new Color(1, 1, 1, game1Progress);
            game1Sprites[game1Index].gameObject.SetActive(true);
            if (game1Progress >= 1)
            {
                game1Index += 1;
                game1Progress = 0;
                // After the last hole the tool audio player is removed, a blink sound plays and a
                // new effect replaces any earlier one.
                if (game1Index >= game1Sprites.Count)
                {
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK, 0);
                    RemoveAudioPlayer();
                    ResetEfc();
                    efc = Singleton<EffectManager>.Instance.ShowEffect(
                        PathConst.EFFECT + EffectConst.BLINK_1,
                        game1.position + new Vector3(0, 0, -0.00001f), 3);
                }
            }
        }

        private void ResetGame2()
        {
            for (var i = 0; i < game2Sprites.Count; i++)
            {
                game2Sprites[i].gameObject.SetActive(false);
            }

            game2Sprite.gameObject.SetActive(true);
            game2CompleteSprite.gameObject.SetActive(false);

            game2Index = 0;
            game2Progress = 0;
        }

        private void AddGame2Progress(float val)
        {
            if (game2Index >= game2Sprites.Count)
            {
                return;
            }

            // Three quarters of the elapsed time is added, so each tile fades in over about 1.33
            // seconds (1 / 0.75).
            game2Progress += val * 0.75f;
            game2Sprites[game2Index].color = new Color(1, 1, 1, game2Progress);
            game2Sprites[game2Index].gameObject.SetActive(true);
            if (game2Progress >= 1)
            {
                game2Index += 1;
                game2Progress = 0;
                if (game2Index >= game2Sprites.Count)
                {
                    // On the last tile every tile and the base picture are hidden, leaving only
                    // the finished picture.
                    for (var i = 0; i < game2Sprites.Count; i++)
                    {
                        game2Sprites[i].gameObject.SetActive(false);
                    }

                    game2Sprite.gameObject.SetActive(false);
                    game2CompleteSprite.gameObject.SetActive(true);
                    RemoveAudioPlayer();
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK, 0);
                    ResetEfc();
                    efc = Singleton<EffectManager>.Instance.ShowEffect(
                        PathConst.EFFECT + EffectConst.BLINK_1,
                        game1.position + new Vector3(0, 0, -0.00001f), 3);
                }
            }
        }

        private void ResetGame3()
        {
            for (var i = 0; i < game3Sprites.Count; i++)
            {
                // Game 3 runs in reverse: all masks start active and fully opaque, then fade out
                // one at a time.
                game3Sprites[i].gameObject.SetActive(true);
                game3Sprites[i].color = new Color(1, 1, 1, 1);
            }

            game3CompleteSprite.gameObject.SetActive(false);

            game3Index = 0;
            game3Progress = 0;
        }

        private void AddGame3Progress(float val)
        {
            if (game3Index >= game3Sprites.Count)
            {
                return;
            }

            game3Progress += val * 0.75f;
            // Alpha falls as progress rises. Masks stay active while fading and are only hidden
            // together on completion.
            game3Sprites[game3Index].color = new Color(1, 1, 1, 1 - game3Progress);
            if (game3Progress >= 1)
            {
                game3Index += 1;
                game3Progress = 0;
                // After the last mask, the finished picture is shown and the same audio and effect
                // sequence as the other games follows.
                if (game3Index >= game3Sprites.Count)
                {
                    for (var i = 0; i < game3Sprites.Count; i++)
                    {
                        game3Sprites[i].gameObject.SetActive(false);
                    }

                    game3CompleteSprite.gameObject.SetActive(true);
                    RemoveAudioPlayer();
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK, 0);
                    ResetEfc();
                    efc = Singleton<EffectManager>.Instance.ShowEffect(
                        PathConst.EFFECT + EffectConst.BLINK_1,
                        game1.position + new Vector3(0, 0, -0.00001f), 3);
                }
            }
        }
    }
}
