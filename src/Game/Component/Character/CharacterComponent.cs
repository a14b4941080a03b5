/*
 * Base for character body parts. It keeps the part's transform together with its "Sprite" child
 * and renderer. The ChangeSprite overloads copy a sprite, and its local offset, from a template
 * renderer onto a target renderer, or clear the target when no template is given.
 */
using UnityEngine;
using Game.XH;

namespace Game.Component.Character
{
	public class CharacterComponent
	{
		public Transform transform;
		public Transform spriteTrans;
		public SpriteRenderer spriteRenderer;

		public CharacterComponent(Transform trans)
		{
			transform = trans;
			// If there is no "Sprite" child, both fields stay null; subclasses test spriteRenderer
			// before using it.
			spriteTrans = trans.Find("Sprite");
			if (spriteTrans != null)
			{
				spriteRenderer = spriteTrans.GetComponent<SpriteRenderer>();
			}
		}

		protected void ChangeSpriteColor(Transform trans, Color32 color)
		{
			// Expects trans to have a "Sprite" child holding a SpriteRenderer.
			ChangeSpriteColor(trans.Find("Sprite").GetComponent<SpriteRenderer>(), color);
		}

		protected void ChangeSpriteColor(SpriteRenderer spriteRenderer, Color32 color)
		{
			if (spriteRenderer != null)
				spriteRenderer.color = color;
		}

		protected void ChangeSprite(Transform copy)
		{
			// Parts without their own renderer ignore this call.
			if (spriteRenderer != null)
				ChangeSprite(spriteRenderer, copy);
		}

		protected void ChangeSprite(Transform trans, Transform copy)
		{
			// A null target is skipped, but a target that exists must have a "Sprite" child.
			if (trans != null)
				ChangeSprite(trans.Find("Sprite").GetComponent<SpriteRenderer>(), copy);
		}

		protected void ChangeSprite(Transform trans, SpriteRenderer copySpriteRenderer)
		{
			if (trans != null)
				ChangeSprite(trans.Find("Sprite").GetComponent<SpriteRenderer>(), copySpriteRenderer);
		}

		protected void ChangeSprite(SpriteRenderer spriteRenderer, Transform copy)
		{
			if (copy != null)
			{
				var copySpriteRenderer = copy.GetComponent<SpriteRenderer>();
				ChangeSprite(spriteRenderer, copySpriteRenderer);
			}
			else
			{
				// A missing template clears the target sprite rather than keeping the old one.
				spriteRenderer.sprite = null;
			}
		}

		protected void ChangeSprite(SpriteRenderer spriteRenderer, SpriteRenderer copySpriteRenderer)
		{
			if (copySpriteRenderer != null)
			{
				spriteRenderer.sprite = copySpriteRenderer.sprite;
				// The template's local XY offset is copied along with the sprite, so the part
				// lines up the same way its template does.
				spriteRenderer.transform.SetLocalXY(copySpriteRenderer.transform.localPosition);
			}
			else
			{
				spriteRenderer.sprite = null;
			}
		}
	}
}
