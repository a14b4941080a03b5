/*
 * Moves a boat between two points along X when quickly tapped, while its model keeps bobbing.
 * ResetState records the placed position as the origin and puts the boat either there or MOVE_DIST
 * to the left, according to the saved point. A tap then glides it to the other point at moveSpeed
 * per second, carrying the water line along. Saved data keeps the origin placement plus the point,
 * so a reload puts the boat at the point it was heading to.
 */
using System.Globalization;
using Game.Main.Model;
using Game.XH;
using UnityEngine;

namespace Game.Component
{
    public class TouristBoatItem : BaseItem
    {
        private Point point;

        private bool isMoving;
        /// <summary>
        /// A full trip of 19 units at 0.5 units per second takes 38 seconds.
        /// </summary>
        private float MOVE_DIST = 19;
        private float moveSpeed = 0.5f;

        private float startX;
        private float endX;
        private float curX;

        private float floatTimer; //上下浮动
        private float floatRange = 0.1f;
        /// <summary>
        /// Rest height of the model; bobbing is added on top of it.
        /// </summary>
        private float originalModelY;
        private float originalX;
        private float originalY;

        private float originalPlaceX;
        private float originalPlaceY;

        public TouristBoatItem()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            originalModelY = model.localPosition.y;
            // Restores the Point written by PackData.
            point = (Point)data.state;
            if (data.placeX != 0 || data.placeY != 0)
            {
                SetLocalPosition(data.placeX, data.placeY); //存档里的原点，ResetState按point放好
            }
        }

        public override void ResetState()
        {
            base.ResetState();
            // World X and Y at reset define the origin; the End point is always originalX -
            // MOVE_DIST.
            originalX = transform.position.x;
            originalY = transform.position.y;

            originalPlaceX = transform.localPosition.x;
            originalPlaceY = transform.localPosition.y;
            if (point == Point.Origin)
            {
                SetBoatX(originalX);
            }
            else
            {
                SetBoatX(originalX - MOVE_DIST);
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            LateUpdateFloat();
            if (isMoving)
            {
                // Direction comes from comparing start and end. curX is snapped to endX on
                // overshoot, which also ends the motion.
                if (startX > endX)
                {
                    curX -= Time.deltaTime * moveSpeed;
                    if (curX <= endX)
                    {
                        curX = endX;
                        isMoving = false;
                    }
                }
                else
                {
                    curX += Time.deltaTime * moveSpeed;
                    if (curX >= endX)
                    {
                        curX = endX;
                        isMoving = false;
                    }
                }

                SetBoatX(curX);
            }
        }

        private void SetBoatX(float val)
        {
            curX = val;
            SetPositionX(curX);
            // The water line, when present, follows the boat's X.
            if (waterLine != null)
            {
                waterLine.SetX(curX);
            }
        }

        private void LateUpdateFloat()
        {
            floatTimer += Time.deltaTime;
            // Bobs 0.1 units above and below the rest height, one cycle every 2π (about 6.3)
            // seconds.
            model.SetLocalXY(model.localPosition.x, originalModelY + floatRange * Mathf.Sin(floatTimer));
        }

        public override void QuicklyTouch(TouchEventData touchEventData)
        {
            base.QuicklyTouch(touchEventData);
            // Taps during a trip are ignored.
            if (isMoving)
            {
                return;
            }

            isMoving = true;
            if (point == Point.Origin)
            {
                startX = originalX;
                endX = originalX - MOVE_DIST;
                // point flips as the trip starts, so saving mid-trip stores the destination.
                point = Point.End;
                FlipHorizontal(true);
            }
            else
            {
                startX = originalX - MOVE_DIST;
                endX = originalX;
                point = Point.Origin;
                FlipHorizontal(false);
            }

            curX = startX;
        }

        private void SetPoint(Point val)
        {
            if (point == val)
            {
                return;
            }

            point = val;
            if (point == Point.End)
            {
                SetPosition(originalX - MOVE_DIST, originalY);
            }
            else
            {
                SetPosition(originalX, originalY);
            }
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // Saves the origin placement rather than the current position, so Init plus ResetState
            // can rebuild both points.
            obj[Const.AttributeName.PLACE_X] = originalPlaceX.ToString("F5", CultureInfo.InvariantCulture);
            obj[Const.AttributeName.PLACE_Y] = originalPlaceY.ToString("F5", CultureInfo.InvariantCulture);
            obj[Const.AttributeName.STATE] = (int)point;
        }

        private enum Point
        {
            Origin,
            End,
        }
    }
}
