/*
 * Head sprite part. Its depth comes from the z index given at construction, SetHead swaps the
 * sprite only when the id changes, SetColor records and applies a tint, and the root BoxCollider2D
 * can be toggled.
 */
using Game.XH;
using UnityEngine;

namespace Game.Component.Character
{
    public class Head : CharacterComponent
    {
        public int headId;
        public Color32 color;

        public Head(Transform trans, int z) : base(trans)
        {
            trans.SetLocalZ(z * 0.00001f);
        }

        public void SetHead(int id, Transform copy)
        {
            if (headId == id) return;
            headId = id;
            ChangeSprite(copy);
        }

        public void SetColor(Color32 color)
        {
            this.color = color;
            ChangeSpriteColor(spriteRenderer, color);
        }

        public void SetBoxColliderEnabled(bool val)
        {
            var boxCollider2D = transform.GetComponent<BoxCollider2D>();
            if (boxCollider2D != null) boxCollider2D.enabled = val;
        }
    }
}
