/*
 * Holds a character's body sprite plus layered tops (with a back layer and an icon) and pants
 * (with a back layer). The constructor finds these child transforms and turns integer layer orders
 * into small local Z offsets. Each setter stores an id and copies sprites from template transforms
 * through the CharacterComponent helpers. Repeating an id already applied does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Core;
using Game.XH;
using Game.Manager;
using Game.Main.Model;

namespace Game.Component.Character
{
    public class Body : CharacterComponent
    {
        /// <summary>
        /// 衣服，包含Tops和Back两部分，Tops是主要形象，Back是放在状态Ring和Head，Body后面的图层
        /// </summary>
        public Transform tops, topsBack;
        public Transform pants, pantsBack;
        public Transform topsIcon;

        public int bodyId, topsId, topsIconId, pantsId;
        public Color32 bodyColor;

        public Body(Transform trans, int bodyZ, int topsZ, int topsBackZ, int topsIconZ, int pantsZ, int pantsBackZ) : base(trans)
        {
            // Each layer step is 0.00001 of local Z; for example, bodyZ 3 gives 0.00003. The
            // callers' Z arguments decide how the parts stack.
            spriteTrans.SetLocalZ(bodyZ * 0.00001f);

            tops = trans.Find("Tops");
            tops.SetLocalZ(topsZ * 0.00001f);
            topsBack = tops.Find("Back");
            topsBack.SetLocalZ(topsBackZ * 0.00001f);

            topsIcon = tops.Find("Icon");
            topsIcon.SetLocalZ(topsIconZ * 0.00001f);

            pants = trans.Find("Pants");
            pants.SetLocalZ(pantsZ * 0.00001f);
            pantsBack = pants.Find("Back");
            pantsBack.SetLocalZ(pantsBackZ * 0.00001f);
        }

        public void SetBody(int id, Transform copy, Color32 color)
        {
            // Ids start at 0, so a first call with id 0 changes nothing. A repeated id also skips
            // the colour, so recolouring alone needs SetColor.
            if (bodyId == id)
                return;

            bodyId = id;
            ChangeSprite(copy);
            SetColor(color);
        }

        public void SetColor(Color32 color)
        {
            bodyColor = color;
            // The renderer is null when the body has no "Sprite" child; the colour is still
            // stored.
            if (spriteRenderer != null)
                spriteRenderer.color = bodyColor;

        }

        public void SetTops(int id, Transform copy, Transform backcopy)
        {
            if (topsId == id)
                return;

            topsId = id;
            // Front and back are swapped together. A null template clears that layer's sprite.
            ChangeSprite(tops, copy);
            ChangeSprite(topsBack, backcopy);
        }

        public void SetBoxColliderEnabled(bool val)
        {
            // The collider is looked up on every call; a body without one is left unchanged.
            var r = transform.GetComponent<BoxCollider2D>();
            if (r != null) r.enabled = val;
        }

        public void SetTopsIcon(int id)
        {
            if (topsIconId == id)
                return;

            topsIconId = id;
            // An id below 1 clears the icon. Any other id loads the icon sprite from the
            // AssetBundleManager.
            if (topsIconId < 1)
            {
                topsIcon.Find("Sprite").GetComponent<SpriteRenderer>().sprite = null;
            }
            else
            {
                topsIcon.Find("Sprite").GetComponent<SpriteRenderer>().sprite = Singleton<AssetBundleManager>.Instance.GetTopsIcon(topsIconId);
            }
        }

        public void SetPants(int id, Transform copy, Transform backcopy)
        {
            if (pantsId == id)
                return;

            // Like the tops, both pants layers change together.
            pantsId = id;
            ChangeSprite(pants, copy);
            ChangeSprite(pantsBack, backcopy);
        }
    }
}
