/*
 * Screen for the body scanner, with two modes driven by BodyScannerItem. Mode 1 shows a pill that
 * fades in, then spins, shrinks and fades while a water fill lowers. Mode 2 spawns copies of a
 * template that move along a fixed zigzag path. SetDisplayerType picks the visible mode and clears
 * any mode 2 copies. The mode 1 animation runs in LateUpdate as a small stage machine, and each
 * SetX helper stores its value and applies it to the sprite or transform.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Core;
using Game.Manager;
using Game.Const;
using Game.XH;
using BasicScript.Component;

namespace Game.Component
{
    public class BodyScannerDisplayerItem : BaseItem
    {
        private Transform game1;
        private Transform game2;

        /// <summary>
        /// While Static, LateUpdate runs no stage. PlayGame1Anim switches it to Game1.
        /// </summary>
        private Anim anim;

        private SpriteRenderer waterSprite;
        private SpriteRenderer pill;
        private Transform pillEfc;
        private Transform waterLine;
        private float fillAmount;
        private float pillAlpha;
        private float pillRotate;
        private float pillScale;
        private float game1Timer;
        /// <summary>
        /// Stage 0 fades the pill in, stage 1 spins and shrinks it, and stage 2 does nothing
        /// further.
        /// </summary>
        private int game1AnimStage;

        private List<MoveAnimAObject> animObjs = new List<MoveAnimAObject>();

        public BodyScannerDisplayerItem() : base() { }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);

            Transform displayer = model.Find("Displayer");
            game1 = displayer.Find("Game1");
            game1.SetLocalZ(-0.00001f);
            game2 = displayer.Find("Game2");
            game2.SetLocalZ(-0.00001f);

            waterSprite = game1.Find("WaterFill").GetComponent<SpriteRenderer>();
            var texture = waterSprite.sprite.texture;
            int height = texture.height;
            Rect rect = waterSprite.sprite.textureRect;
            float startY = rect.yMin / height;
            float totalY = rect.yMax / height - startY;
            waterSprite.material.SetFloat("_StartY", startY);
            waterSprite.material.SetFloat("_TotalY", totalY);

            waterLine = game1.Find("WaterLine");
            pill = game1.Find("Pill").GetComponent<SpriteRenderer>();
            pillEfc = game1.Find("PillEfc");
        }

        protected override void LateUpdate()
        {
            if (anim == Anim.Game1)
            {
                game1Timer += Time.deltaTime;
                if (game1AnimStage == 0)
                {
                    // Alpha rises by one per second, so the pill is fully visible after about a
                    // second, and stage 1 then begins.
                    pillAlpha += Time.deltaTime;
                    SetPillAlpha(pillAlpha);
                    if (pillAlpha >= 1)
                    {
                        game1AnimStage = 1;
                        game1Timer = 0;
                    }
                }
                else if (game1AnimStage == 1)
                {
                    // Each second the pill turns 360 degrees while scale and alpha drop by a
                    // quarter and fill by an eighth. From scale 1 this lasts about four seconds,
                    // leaving the fill near 0.5.
                    SetPillRotate(pillRotate + Time.deltaTime * 360);
                    SetPillScale(pillScale - Time.deltaTime / 4);
                    SetPillAlpha(pillAlpha - Time.deltaTime / 4);
                    SetFillAmount(fillAmount - Time.deltaTime / 8);
                    // When the pill's scale reaches zero, the effect's looping is turned off.
                    if (pillScale <= 0)
                    {
                        game1AnimStage = 2;
                        game1Timer = 0;
                        SetEffectLoop(pillEfc, false);
                    }
                }
            }
        }

        public void SetDisplayerType(int type)
        {
            // Mode 2 copies are removed on every call, including when mode 2 is chosen again.
            ResetGame2Anim();

            // Type 0 hides both screens, 1 shows the pill screen reset to full water, and 2 shows
            // the path screen. Any other value only clears the copies.
            if (type == 0)
            {
                game1.gameObject.SetActive(false);
                game2.gameObject.SetActive(false);
            }
            else if (type == 1)
            {
                game1.gameObject.SetActive(true);
                game2.gameObject.SetActive(false);
                ResetGame1Anim();
            }
            else if (type == 2)
            {
                game1.gameObject.SetActive(false);
                game2.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 游戏一的动画
        /// </summary>
        public void ResetGame1Anim()
        {
            // Leaves full water and a hidden pill and effect. Pill rotation and scale are reset
            // later by PlayGame1Anim.
            SetFillAmount(1);
            SetPillAlpha(0);
            game1Timer = 0;
            anim = Anim.Static;
            pillEfc.gameObject.SetActive(false);
            SetEffectLoop(pillEfc, false);
        }

        public void PlayGame1Anim(SpriteRenderer spriteRender)
        {
            SetFillAmount(1);
            SetPillAlpha(0);
            SetPillRotate(0);
            SetPillScale(1);
            game1Timer = 0;
            game1AnimStage = 0;
            anim = Anim.Game1;
            pillEfc.gameObject.SetActive(true);
            SetEffectLoop(pillEfc, true);
            // The pill takes the sprite of the attached item; with no renderer it shows no sprite.
            if (spriteRender != null)
            {
                pill.sprite = spriteRender.sprite;
            }
            else
            {
                pill.sprite = null;
            }
        }

        /// <summary>
        /// 游戏二的动画
        /// </summary>
        public void ResetGame2Anim()
        {
            anim = Anim.Static;
            // Entries that compare equal to null, as destroyed Unity objects do, are skipped
            // before DestroySelf is called.
            for (int i = 0; i < animObjs.Count; i++)
            {
                if(animObjs[i] != null)
                {
                    animObjs[i].DestroySelf();
                }
            }
            animObjs.Clear();
        }

        public void PlayGame2Anim()
        {
            // The Copy child acts as a template. Each call clones it under the same parent, gives
            // the clone a MoveAnimAObject with the points below, and starts it. Repeated attaches
            // therefore add several moving copies until the next reset.
            Transform copy = game2.Find("Anim/Copy");
            if(copy != null)
            {
                GameObject copyObj = GameObject.Instantiate(copy.gameObject);
                copyObj.transform.SetParent(copy.parent);
                MoveAnimAObject aObj = copyObj.AddComponent<MoveAnimAObject>();
                // The points sweep left and right in rows from top to bottom and end just below
                // the last row.
                List<Vector3> points = new List<Vector3>();
                points.Add(new Vector3(-0.487f, 0.895f));
                points.Add(new Vector3(0.894f, 0.895f));
                points.Add(new Vector3(0.894f, 0.433f));
                points.Add(new Vector3(-0.904f, 0.433f));
                points.Add(new Vector3(-0.904f, 0.012f));
                points.Add(new Vector3(0.867f, 0.012f));
                points.Add(new Vector3(0.867f, -0.45f));
                points.Add(new Vector3(-0.897f, -0.45f));
                points.Add(new Vector3(-0.897f, -0.932f));
                points.Add(new Vector3(0.54f, -0.932f));
                points.Add(new Vector3(0.54f, -1.128f));
                aObj.SetPoints(points);
                animObjs.Add(aObj);
                aObj.gameObject.SetActive(true);
                aObj.PlayAnim();
            }
        }

        private void SetFillAmount(float val)
        {
            fillAmount = val;
            waterSprite.material.SetFloat("_Fill", fillAmount);
            // The water line follows the fill linearly: fill 1 puts it at local y 0.46 and fill
            // 0.5 at -0.29.
            waterLine.SetLocalY(1.5f * val - 1.04f);
        }

        private void SetPillAlpha(float val)
        {
            pillAlpha = val;
            // Only alpha changes; the tint stays white.
            pill.color = new Color(1f, 1f, 1f, val);
        }

        private void SetPillRotate(float val)
        {
            pillRotate = val;
            pill.transform.SetLocalRotationZ(val);
        }

        private void SetPillScale(float val)
        {
            pillScale = val;
            pill.transform.SetLocalScaleXY(val, val);
        }

        private enum Anim
        {
            Static,
            Game1,
            Game2
        }
    }
}
