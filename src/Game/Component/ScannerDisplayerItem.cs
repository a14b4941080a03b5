/*
 * Keeps a child "Displayer" sprite at an offset from where it started. The offset is restored from
 * archive data in Init and saved in PackData as invariant three-decimal strings. Another item
 * drives it through SetRelativePosition, and IsShowDisplayer swaps the sprite colour between a
 * white and a black tint.
 */
using System.Globalization;
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;
using SimpleJSON;

namespace Game.Component
{
    public class ScannerDisplayerItem : BaseItem
    {

        private Transform displayer;
        private Vector3 originalPos;
        private float curX;
        private float curY;


        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            displayer = model.Find("Displayer");
            displayer.SetLocalZ(0.00001f);
            // Captured after the z change, so every later offset keeps that z.
            originalPos = displayer.localPosition;

            curX = data.modelX;
            curY = data.modelY;
            // A saved offset of (0,0) leaves the displayer where the prefab put it.
            if (curX != 0 || curY != 0)
            {
                displayer.localPosition = originalPos + new Vector3(curX, curY);
            }
        }

        public void IsShowDisplayer(bool val)
        {
            if (val)
            {
                displayer.GetComponent<SpriteRenderer>().color = new Color(255,255,255,255);
            }
            else
            {
                displayer.GetComponent<SpriteRenderer>().color = new Color(0,0,0,255);
            }
            
        }

        public void SetRelativePosition(float x,float y)
        {
            // The offset runs opposite to the input and is scaled per axis. For example, x=1 and
            // y=0.5 give curX=-0.3 and curY=-0.455.
            this.curX = -x * 0.3f;
            this.curY = -y * 0.91f;
            displayer.localPosition = originalPos + new Vector3(curX, curY);
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.MODEL_X] = curX.ToString("F3", CultureInfo.InvariantCulture);
            obj[AttributeName.MODEL_Y] = curY.ToString("F3", CultureInfo.InvariantCulture);
        }
    }
}
