/*
 * Lets the player drag a scanner model inside a box around its starting position. Each clamped
 * move shifts the child "Pole" the other way in x and, once a displayer item has been found,
 * forwards the offset to ScannerDisplayerItem.SetRelativePosition. The absolute clamped position
 * is saved in PackData and fed back through SetModelPosition in Init.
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
    public class ScannerItem:BaseItem
    {
        //minX 为负值，表示可移动的最左边的位置
        private float minX = -1.0f;
        /// <summary>
        /// The bounds are offsets from originalModelPos. maxX is never assigned here, so it stays 0
        /// and the model cannot go right of its starting x.
        /// </summary>
        private float minY = -0.5f;
        //pole（图片棍子）原始位置
        private Transform pole;
        private Vector2 originalModelPos;
        private float originalPoleX;
        private Vector2 lastTouchPoint;
        private float maxX;
        private float maxY = 1.7f;

        private ScannerDisplayerItem displayer;

        private float curX;
        private float curY;


        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            pole = model.Find("Pole");
            pole.SetLocalZ(0.000010f);
            
            originalPoleX = pole.localPosition.x;
            // Bounds and pole correction are measured from these values, which are read after
            // base.Init sets up the model.
            originalModelPos = model.localPosition;
            // These are absolute model positions, not offsets, because SetModelPosition expects
            // absolute coordinates.
            curX = data.modelX;
            curY = data.modelY;
            if (curX != 0 || curY != 0)
            {
                SetModelPosition(curX, curY);
            }
        }
        
        public override void TouchDown(TouchEventData touchEventData)
        {
            lastTouchPoint = touchEventData.curPos;
            // The displayer is looked up on each touch down. Until the first touch it is null, so
            // the restore in Init moves only the model and pole.
            displayer = (ScannerDisplayerItem)Game.Main.View.Scene.Instance.GetItemByScriptType(ItemScriptTypeConst.SCANNER_DISPLAYER);
            
        }
        
        public override void TouchMove(TouchEventData touchEventData)
        {
            // The move uses the change in touch position since the last event, so the model keeps
            // its offset from the finger.
            float newX = model.localPosition.x + (touchEventData.curPos.x - lastTouchPoint.x);
            float newY = model.localPosition.y + (touchEventData.curPos.y - lastTouchPoint.y);
            SetModelPosition(newX, newY);
            lastTouchPoint = touchEventData.curPos;
        }

        private void SetModelPosition(float x, float y)
        {

            curX = x;
            curY = y;

            // Clamp example: originalModelPos.x=2 and minX=-1 keep x inside [1, 2].
            if (curX < originalModelPos.x + minX)
            {
                curX = originalModelPos.x + minX;
            }else if (curX > originalModelPos.x + maxX)
            {
                curX = originalModelPos.x + maxX;
            }

            if (curY < originalModelPos.y + minY)
            {
                curY = originalModelPos.y + minY;
            }
            else if (curY > originalModelPos.y + maxY)
            {
                curY = originalModelPos.y + maxY;
            }
            model.localPosition = new Vector3(curX, curY, 0);

            float relativeX = curX - originalModelPos.x;
            // The pole is a child of the model, so moving it back by relativeX holds it still in
            // world x at unit scale while the model slides.
            pole.SetLocalX(originalPoleX - relativeX);
            if (displayer!=null)
            {
                float relativeY = curY - originalModelPos.y;
                displayer.SetRelativePosition(relativeX, relativeY);
            }
            
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.MODEL_X] = curX.ToString("F3", CultureInfo.InvariantCulture); 
            obj[AttributeName.MODEL_Y] = curY.ToString("F3", CultureInfo.InvariantCulture);
        }
    }
}
