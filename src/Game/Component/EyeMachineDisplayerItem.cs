/*
 * Eye-test chart with two vertical sliders that touch drags within -0.8 to 0.8. SetImageId shows a
 * blurred picture and picks a random target for each slider. The blur shader offset grows with how
 * far the sliders are from their targets, so aligning both sharpens the image. Slider positions
 * are saved in the float params and restored in Init.
 */
using System;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using SimpleJSON;
using UnityEngine;
using Game.XH;
using BasicScript.Component;

namespace Game.Component {
    /// <summary>
    /// 视力机上的测试表
    /// </summary>
    public class EyeMachineDisplayerItem : BaseItem {
        private enum TouchType {
            Static,
            LeftTouch,
            RightTouch
        }

        /// <summary>
        /// Which slider the current touch drags; reset to Static on every touch-down.
        /// </summary>
        private TouchType touchType;

        private Transform displayer;
        private Transform btnLeft;
        private Transform leftScale;
        private Transform btnRight;
        private Transform rightScale;
        
        private float lastTouchY;
        private float SCALE_MIN_Y = -0.8f;
        private float SCALE_MAX_Y = 0.8f;

        /// <summary>
        /// Distance between a slider and the new target chosen for it in SetImageId.
        /// </summary>
        private float SCALE_Y = 0.8f;
        
        private float leftScaleY;
        private float rightScaleY;

        /// <summary>
        /// Targets stay at 0 until SetImageId sets them, so at first the blur reflects distance
        /// from 0.
        /// </summary>
        private float targetLeftY;
        private float targetRightY;

        private SpriteRenderer blurImage;
        private SpriteAssets spriteAssets;

        // 初始化，只调用一次
        public override void Init(ItemArchiveData data) {
            base.Init(data);
            btnLeft = model.Find("BtnLeft");
            btnLeft.gameObject.layer = Const.LayerConst.ITEM_CHECK_AREA;
            leftScale = btnLeft.Find("Scale");

            btnRight = model.Find("BtnRight");
            btnRight.gameObject.layer = Const.LayerConst.ITEM_CHECK_AREA;
            rightScale = btnRight.Find("Scale");

            displayer = model.Find("Displayer");
            displayer.gameObject.SetActive(false);

            // The blur image must be found before the scale setters below run, because they call
            // CheckBlurImage.
            blurImage = displayer.Find("BlurImage").GetComponent<SpriteRenderer>();
            blurImage.transform.SetLocalZ(-0.00001f);

            SetLeftScaleY(data.floatParam1);
            SetRightScaleY(data.floatParam2);

            spriteAssets = model.GetComponent<SpriteAssets>();
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            touchType = TouchType.Static;
            // Zero-length raycast at the touch point on the check-area layer, where Init placed
            // both buttons.
            var hit = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15f, 1 << Const.LayerConst.ITEM_CHECK_AREA);
            if(hit.collider != null)
            {
                if(hit.collider.transform == btnLeft) {
                    touchType = TouchType.LeftTouch;
                    lastTouchY = touchEventData.curPos.y;
                    Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.BTN_1);
                } else if(hit.collider.transform == btnRight) {
                    touchType = TouchType.RightTouch;
                    lastTouchY = touchEventData.curPos.y;
                    Singleton<AudioManager>.Instance.PlaySound(Const.AudioConst.BTN_1);
                }
            }
            // Recorded for every touch, so the first delta in TouchMove is measured from the
            // touch-down point.
            lastTouchY = touchEventData.curPos.y;
        }

        public override void TouchMove(TouchEventData touchEventData)
        {
            base.TouchMove(touchEventData);
            if(touchType == TouchType.LeftTouch) {
                // Adds the vertical touch movement to the slider; for example, at 0.5 a drag of
                // +0.5 gives 1.0, which is clamped to 0.8.
                SetLeftScaleY(leftScaleY + touchEventData.curPos.y - lastTouchY);
            } else if(touchType == TouchType.RightTouch) {
                SetRightScaleY(rightScaleY + touchEventData.curPos.y - lastTouchY);
            }
            lastTouchY = touchEventData.curPos.y;
        }

        private void SetLeftScaleY(float y)
        {
            if(y < SCALE_MIN_Y) {
                y = SCALE_MIN_Y;
            } else if(y > SCALE_MAX_Y) {
                y = SCALE_MAX_Y;
            }
            leftScaleY = y;
            leftScale.SetLocalY(leftScaleY);
            CheckBlurImage();
        }

        private void SetRightScaleY(float y)
        {
            if(y < SCALE_MIN_Y) {
                y = SCALE_MIN_Y;
            } else if(y > SCALE_MAX_Y) {
                y = SCALE_MAX_Y;
            }
            rightScaleY = y;
            rightScale.SetLocalY(rightScaleY);
            CheckBlurImage();
        }

        public void SetDisplayerActive(bool val) {
            if(displayer != null) {
                displayer.gameObject.SetActive(val);
            }
        }

        public void SetImageId(int id) {
            // Id 0 hides the blurred picture; any other id loads the sprite with that name.
            if(id == 0) {
                blurImage.gameObject.SetActive(false);
            } else {
                blurImage.sprite = spriteAssets.GetSprite(id.ToString());
                // Each side randomly tries a step of 0.8 up or down and goes the other way if that
                // leaves the range; since the range is 1.6 wide, one of the two always fits. For
                // example, left at 0.3 trying up gets 1.1, which is too high, so the target
                // becomes -0.5.
                if(UnityEngine.Random.Range(0, 2) == 0) {
                    if(leftScaleY + SCALE_Y <= SCALE_MAX_Y) {
                        targetLeftY = leftScaleY + SCALE_Y;
                    } else {
                        targetLeftY = leftScaleY - SCALE_Y;
                    }
                } else {
                    if(leftScaleY - SCALE_Y >= SCALE_MIN_Y) {
                        targetLeftY = leftScaleY - SCALE_Y;
                    } else {
                        targetLeftY = leftScaleY + SCALE_Y;
                    }
                }
                if(UnityEngine.Random.Range(0, 2) == 0) {
                    if(rightScaleY + SCALE_Y <= SCALE_MAX_Y) {
                        targetRightY = rightScaleY + SCALE_Y;
                    } else {
                        targetRightY = rightScaleY - SCALE_Y;
                    }
                } else {
                    if(rightScaleY - SCALE_Y >= SCALE_MIN_Y) {
                        targetRightY = rightScaleY - SCALE_Y;
                    } else {
                        targetRightY = rightScaleY + SCALE_Y;
                    }
                }
                blurImage.gameObject.SetActive(true);
                CheckBlurImage();
            }
        }

        private void CheckBlurImage() {
            // 0.006 per unit of distance on each side, capped at 0.01: both sliders 0.8 away gives
            // 0.0096, and aligned sliders give 0.
            float off = Mathf.Abs(targetLeftY - leftScaleY) * 0.006f + Mathf.Abs(targetRightY - rightScaleY) * 0.006f;
            off = Mathf.Clamp(off, 0, 0.01f);
            // Renderer.material gives this renderer its own material instance, so the offset
            // doesn't change other renderers sharing the material.
            blurImage.material.SetFloat("_Offset", off);
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // Init reads these slider positions back through floatParam1 and floatParam2.
            obj[Const.AttributeName.FLOAT_PARAM_1] = leftScaleY;
            obj[Const.AttributeName.FLOAT_PARAM_2] = rightScaleY;
        }
    }
}
