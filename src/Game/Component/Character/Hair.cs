/*
 * One hair layer, either in front of or behind the head. Its side sets its local Z, and its scale
 * and angle are recorded at construction. SetHair swaps the sprite and records the hair's top
 * height; the other methods set colour and visibility.
 */
using UnityEngine;
using Game.XH;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;

namespace Game.Component.Character
{
	public class Hair : CharacterComponent
	{
		const int FRONT_Z = -4;
		const int BACK_Z = 14;

		Dir dir;
		public int hairId;
		public Color32 color;
		public Vector3 originalScale;
		public float originalAngle;
		public float hairHeight;

		public Hair(Transform trans, Dir dir) : base(trans)
		{
			// Front gives -0.00004 and back gives 0.00014 of local Z.
			if (dir == Dir.Front)
				trans.SetLocalZ(FRONT_Z * 0.00001f);
			else
				trans.SetLocalZ(BACK_Z * 0.00001f);
			originalScale = trans.localScale;
			originalAngle = trans.localEulerAngles.z;
		}

		public void SetHair(int id, Transform copy)
		{
			if (hairId == id)
				return;

			hairId = id;
			ChangeSprite(copy);
			// Center y plus half the bounds height; for example, y 0.5 with height 2 gives 1.5.
			// This needs a "Sprite" child.
			hairHeight = spriteRenderer.transform.localPosition.y + spriteRenderer.bounds.size.y / 2;
		}

		public void SetHairColor(Color32 color)
		{
			this.color = color;
			spriteRenderer.color = color;
		}

		public void SetHairVisible(bool val)
		{
			// Skips SetActive when the visibility already matches.
			if (transform.gameObject.activeSelf == val)
				return;

			transform.gameObject.SetActive(val);
		}

		public bool IsVisibled()
		{
			return transform.gameObject.activeSelf;
		}

		public enum Dir
		{
			Front, Back
		}
	}
}
