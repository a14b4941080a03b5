/*
 * A trash can that destroys items at or above a point half a unit below its DestroyPoint. It plays
 * a short squash-and-stretch whenever something is destroyed.
 */
using UnityEngine;
using Game.XH;

namespace Game.Component
{
    public class TrashcanItem : BaseItem
    {
        protected Anim anim;
        protected float animTimer;

        private Transform destoryPoint;
        public TrashcanItem()
        {
        }

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            destoryPoint = model.Find("DestroyPoint");
        }

        protected override void LateUpdate()
        {
            if (anim == Anim.Static)
            {
                return;
            }

            if (anim == Anim.Shake)
            {
                // Over 0.1 s the scale goes to X 1.1 and Y 0.9, and over the next 0.1 s it
                // returns. After that it is set to exactly 1 and the animation stops; at 0.05 s
                // the scale is (1.05, 0.95).
                animTimer += Time.deltaTime;
                if (animTimer <= 0.1f)
                {
                    transform.SetLocalScaleXY(Mathf.Lerp(1, 1.1f, animTimer * 10),
                        Mathf.Lerp(1, 0.9f, animTimer * 10));
                }
                else if (animTimer <= 0.2f)
                {
                    transform.SetLocalScaleXY(
                        Mathf.Lerp(1.1f, 1, (animTimer - 0.1f) * 10),
                        Mathf.Lerp(0.9f, 1, (animTimer - 0.1f) * 10));
                }
                else
                {
                    transform.SetLocalScaleXY(1, 1);
                    anim = Anim.Static;
                }
            }
        }

        public override void PlayDestroyShakeAnim()
        {
            base.PlayDestroyShakeAnim();
            // Resetting the timer means a destruction mid-shake starts the curve over.
            anim = Anim.Shake;
            animTimer = 0;
        }

        public override bool CanDestroyItem(BaseItem item)
        {
            // Allows half a unit of slack below the point. This needs a DestroyPoint child, unlike
            // GetDestroyPoint, which falls back to the base.
            if (item.transform.position.y >= destoryPoint.position.y - 0.5f)
            {
                return true;
            }
            return false;
        }
        public override Transform GetDestroyPoint()
        {
            if (destoryPoint != null)
            {
                return destoryPoint;
            }
            return base.GetDestroyPoint();
        }
        public enum Anim
        {
            Static,
            Shake,
        }
    }
}
