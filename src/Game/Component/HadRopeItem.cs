/*
 * Base for an item tied by a rope to a home item (placeItem). InitPlaceItem finds the home by the
 * id in scriptParams and attaches to it. LimitLength keeps a dragged item within 2 units of
 * originalPoint. PutBackPlaceItem and UpdatePutBackAnim send the item home after it leaves another
 * parent. None of the protected helpers is called in this class, so they run only when a derived
 * class calls them; the temp fields are scratch space shared by LimitLength and GetAngle.
 */
using Game.Main.Model;
using Game.Main.View;
using UnityEngine;

namespace Game.Component
{
    public class HadRopeItem : BaseItem
    {
        protected BaseItem placeItem;

        /// <summary>
        /// Set by PutBackPlaceItem; while it is true and the item is not dragged, UpdatePutBackAnim
        /// slides the item home.
        /// </summary>
        protected bool needBack;

        protected Transform originalPoint;

        /// <summary>
        /// Never set in this class; LimitLength does nothing while it is false.
        /// </summary>
        protected bool isLimitLength;

        protected float maxLength;

        private float tempX;
        private float tempY;
        private float tempAngle;
        protected Vector3 newPosition;
        protected Vector3 targetPosition;
        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        public void SetOriginalPoint(Transform val)
        {
            originalPoint = val;
        }

        public override void OnReleaseAttachItem(BaseItem oldParent)
        {
            base.OnReleaseAttachItem(oldParent);
            // Leaving any parent other than the home while not being dragged sends the item back.
            // Releases during a drag, or from the home itself, do not.
            if (!isDrag && oldParent != null && oldParent != placeItem)
            {
                PutBackPlaceItem();
            }
        }

        /// <summary>
        /// Clamps the item to a circle of radius 2 around originalPoint. It finds the angle from
        /// the anchor to the item and moves the item to anchor + 2·(cos, sin), leaving z unchanged.
        /// Example: anchor (0,0), item dragged to (3,4), distance 5, angle about 53.1°, item moved
        /// to about (1.2, 1.6).
        /// </summary>
        protected void LimitLength()
        {
            if (isDrag && originalPoint != null && isLimitLength)
            {
                if (Vector2.Distance(transform.position, originalPoint.position) > 2)
                {
                    tempAngle = GetAngle(transform.position, originalPoint.position);
                    tempX = originalPoint.position.x + 2 * Mathf.Cos(tempAngle * 3.14f / 180);
                    tempY = originalPoint.position.y + 2 * Mathf.Sin(tempAngle * 3.14f / 180);

                    XH.XHTransform.SetXY(transform, tempX, tempY);
                }
            }
        }

        /// <summary>
        /// Returns the direction of from relative to to, in degrees from -180 to 180. Acos of the
        /// normalized x difference gives 0 to 180 (180 / (PI / a) is a in degrees), and a negative
        /// y difference flips the sign. Example: dx -1, dy -1 gives 135, then -135.
        /// </summary>
        private float GetAngle(Vector3 from, Vector3 to)
        {
            tempX = from.x - to.x;
            tempY = from.y - to.y;
            tempAngle = 180 / (Mathf.PI / Mathf.Acos(tempX / Mathf.Sqrt(Mathf.Pow(tempX, 2) + Mathf.Pow(tempY, 2))));
            if (tempY < 0)
            {
                tempAngle = -tempAngle;
            }
            else if ((tempY == 0) && (tempX < 0))
            {
                tempAngle = 180;
            }
            return tempAngle;
        }

        /// <summary>
        /// Once PutBackPlaceItem has parented the item to its home, this moves local x,y toward
        /// zero, the attach point, by a deltaTime·10 share of the gap each frame (about a sixth at
        /// 60 fps). Within 0.01 on both axes it snaps, clears needBack, and re-attaches if the item
        /// has no parent by then.
        /// </summary>
        protected void UpdatePutBackAnim()
        {
            if (!isDrag)
            {
                if (needBack && placeItem != null)
                {
                    targetPosition = Vector3.zero;
                    newPosition = Vector2.Lerp(transform.localPosition, targetPosition, Time.deltaTime * 10);
                    if (Mathf.Abs(newPosition.x - targetPosition.x) < 0.01f && Mathf.Abs(newPosition.y - targetPosition.y) < 0.01f)
                    {
                        XH.XHTransform.SetLocalXY(transform, targetPosition.x, targetPosition.y);
                        needBack = false;
                        if (parentItem == null)
                        {
                            placeItem.AttachItem(this, DepthType.Front, AttachType.PlacePoint, false);
                        }
                    }
                    else
                    {
                        XH.XHTransform.SetLocalXY(transform, newPosition.x, newPosition.y);
                    }
                }
            }
        }

        protected void InitPlaceItem()
        {
            // scriptParams holds the home item's id; an item that already has a parent is left
            // where it is.
            placeItem = Scene.Instance.GetItemById(itemData.scriptParams);
            if (placeItem != null && parentItem == null)
            {
                placeItem.AttachItem(this, DepthType.Front, AttachType.PlacePoint, true);
            }
        }

        /// <summary>
        /// The item is released from its current parent, then attached home without a position
        /// update, so UpdatePutBackAnim does the slide. The archived position is set to the home's
        /// archived x,y.
        /// </summary>
        protected void PutBackPlaceItem()
        {
            moveAnimType = MoveAnimType.Static;

            if (placeItem != null)
            {
                if (parentItem != null)
                {
                    parentItem.ReleaseAttachItem(this);
                }
                needBack = true;
                placeItem.AttachItem(this, DepthType.Front, AttachType.PlacePoint, false);
                SetArchiveDataPosition(new Vector2(placeItem.archiveData.x, placeItem.archiveData.y));
                depthSystem.SortBaseNode();
                PlayDragRotateAnim(true);
            }
        }
    }
}
