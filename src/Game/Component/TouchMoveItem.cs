/*
 * Lets a touch drag the item's model up and down within a Y range taken from the item's script
 * parameters, and saves the resulting height.
 */
using System;
using System.Globalization;
using Game.Main.Model;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class TouchMoveItem : BaseItem
    {
        //y
        private float MAX_MODEL_Y;
        private float MIN_MODEL_Y;

        private float lastTouchY;

        private float modelY;

        public TouchMoveItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            // Expects "min,max" in invariant culture, e.g. "-1,2.5". Any other part count logs an
            // error and leaves both limits at 0, which pins the model at Y 0.
            var scriptParams = data.itemData.scriptParams.Split(',');
            if (scriptParams.Length == 2)
            {
                MIN_MODEL_Y = float.Parse(scriptParams[0], CultureInfo.InvariantCulture);
                MAX_MODEL_Y = float.Parse(scriptParams[1], CultureInfo.InvariantCulture);
            }
            else
            {
                Trace.LogError(itemData.id + "配置错误");
            }

            SetModelY(data.modelY);
        }

        private void SetModelY(float val)
        {
            // Clamps into [MIN, MAX]; with limits -1 and 2.5, a request of 3 becomes 2.5.
            if (val > MAX_MODEL_Y)
            {
                val = MAX_MODEL_Y;
            }
            else if (val < MIN_MODEL_Y)
            {
                val = MIN_MODEL_Y;
            }

            modelY = val;
            model.SetLocalY(modelY);
        }


        public override void TouchDown(TouchEventData touchEventData)
        {
            lastTouchY = touchEventData.curPos.y;
        }

        public override void TouchMove(TouchEventData touchEventData)
        {
            // Adds the touch's vertical movement since the last event to the model's local Y;
            // model at 1.0 with a touch from 2.0 to 2.3 gives 1.3 before clamping.
            SetModelY(model.localPosition.y + touchEventData.curPos.y - lastTouchY);
            lastTouchY = touchEventData.curPos.y;
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // Three decimals are kept, and Init clamps the value again when reading it back.
            obj[Const.AttributeName.MODEL_Y] = modelY.ToString("F3", CultureInfo.InvariantCulture);
        }
    }
}
