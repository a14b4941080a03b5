/*
 * A hose the player drags within a fixed rectangle while it sprays. TouchDown stores the touch
 * point and starts the water sound and effect. TouchMove moves the model by the touch delta,
 * clamped to the rectangle, and TouchUp stops the sound and effect. PackData saves the model
 * position as three-decimal strings, which Init restores.
 */
using System.Globalization;
using Game.Core;
using Game.Manager;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 水管
    /// </summary>
    public class WaterPipeItem : BaseItem
    {
        /// <summary>
        /// The previous touch point. Each move applies only the change since this point, so the
        /// model follows the finger without jumping to it.
        /// </summary>
        Vector2 lastTouchPoint;
        // 自由拖动的矩形范围
        float minX = -2.4f;
        float maxX = 0.6f;
        float minY = 7.50f;
        float maxY = 9.00f;

        public WaterPipeItem()
        { }

        public override void Init(Game.Main.Model.ItemArchiveData data)
        {
            base.Init(data);

            // A saved position of exactly 0,0 counts as none and leaves the model where the prefab
            // puts it.
            if (data.modelX != 0 || data.modelY != 0)
            {
                model.localPosition = new Vector3(data.modelX, data.modelY, model.localPosition.z);
            }
        }

        public override void TouchDown(Game.Main.Model.TouchEventData touchEventData)
        {
            lastTouchPoint = touchEventData.curPos;

            // 出水音效
            Singleton<AudioManager>.Instance.PlayAudio(Const.AudioConst.CAR_WATER, true, GetAudioPlayer(true));

            // 出水效果
            PlayDragEffect(-0.0004f);
        }

        public override void TouchUp(Game.Main.Model.TouchEventData touchEventData)
        {
            RemoveAudioPlayer();
            StopDragEffect();
        }

        public override void TouchMove(Game.Main.Model.TouchEventData touchEventData)
        {
            float x = model.localPosition.x + (touchEventData.curPos.x - lastTouchPoint.x);
            float y = model.localPosition.y + (touchEventData.curPos.y - lastTouchPoint.y);
            // Clamps each axis on its own. From x 0.5, a drag of +0.4 gives 0.9, which is cut to
            // 0.6.
            if (x < minX)
            {
                x = minX;
            }
            else if (x > maxX)
            {
                x = maxX;
            }
            if (y < minY)
            {
                y = minY;
            }
            else if (y > maxY)
            {
                y = maxY;
            }
            model.localPosition = new Vector3(x, y, model.localPosition.z);
            // Updated even when the move was clamped, so dragging back moves the model at once
            // instead of first covering the overshoot.
            lastTouchPoint = touchEventData.curPos;
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // InvariantCulture keeps a dot as the decimal separator whatever the device locale.
            obj[Const.AttributeName.MODEL_X] = model.localPosition.x.ToString("F3", CultureInfo.InvariantCulture);
            obj[Const.AttributeName.MODEL_Y] = model.localPosition.y.ToString("F3", CultureInfo.InvariantCulture);
        }
    }
}
