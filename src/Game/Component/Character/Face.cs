/*
 * Drives a character face. Eye, mouth and brow sprite sets are indexed by their state enums and
 * filled from template transforms. On top of them runs an expression state machine (Blink, Eat,
 * Sleep, Happy) whose timers advance only when LatedUpdate is called each frame. ChangeAnimation
 * starts an expression and sets the eye and mouth states. The Reset methods pick the sprite to
 * show, and an ill flag overrides the normal choice. SetEye, SetMouth and SetBrow must run before
 * their state changes, because the Reset methods read the filled arrays.
 */
using UnityEngine;
using Game.XH;
using Game.Main.Model;
using Game.Core;
using Game.Main.View;

namespace Game.Component.Character
{
	public class Face : CharacterComponent
	{
		public int browId, eyeId, mouthId, noseId, featureId;
		/// <summary>
		/// Slots follow EyeState order: Normal, Close, Happy, Ill. mouthSprites follows MouthState
		/// and browSprites follows BrowState.
		/// </summary>
		public SpriteRenderer[] eyeSprites = new SpriteRenderer[4];
		public SpriteRenderer[] mouthSprites = new SpriteRenderer[3];
		public SpriteRenderer[] browSprites = new SpriteRenderer[2];
		public Transform eye;
		public Transform brow;
		public Transform mouth;
		public Transform nose;
		public Transform feature;

		EyeState eyeState;
		MouthState mouthState;
		BrowState browState;
		public State state;

		float animTime;//表情动画定时器
		bool isClosing;

		int eatTime;
		bool isIll;//生病了

		public Face(Transform trans) : base(trans)
		{
			// The face and each part move one 0.00001 step along local Z; the feature keeps its Z.
			trans.SetLocalZ(-0.00001f);
			brow = trans.Find("Brow");
			brow.SetLocalZ(-0.00001f);
			eye = trans.Find("Eye");
			eye.SetLocalZ(-0.00001f);
			nose = trans.Find("Nose");
			nose.SetLocalZ(-0.00001f);
			mouth = trans.Find("Mouth");
			mouth.SetLocalZ(-0.00001f);
			feature = trans.Find("Feature");
		}

		public void LatedUpdate()
		{
			if (state == State.Default)
				return;

			if (state == State.Blink)
			{
				// Blink keeps the eyes closed for 0.25 seconds, then returns to Default, which
				// reopens them.
				if (isClosing)
				{
					animTime += Time.deltaTime;
					if (animTime > 0.25f)
					{
						isClosing = false;
						ChangeAnimation(State.Default);
					}
				}
			}
			else if (state == State.Eat)
			{
				animTime += Time.deltaTime;
				// Each 0.2 second period counts as one chew. After 9 periods, about 1.8 seconds,
				// the mouth scale is restored and the face returns to Default.
				if (animTime >= 0.2f)
				{
					eatTime++;
					animTime = 0;
					if (eatTime >= 9)
					{
						mouth.SetLocalScaleXY(1f, 1f);
						ChangeAnimation(State.Default);
					}
				}
				else
				{
					// Even periods shrink the mouth and odd periods grow it; at animTime 0.1, an
					// even period gives scale 0.8 and an odd one 1.0.
					if (eatTime % 2 == 0)
					{
						var scale = 1 - animTime / 0.1f * 0.2f;
						mouth.SetLocalScaleXY(scale, scale);
					}
					else
					{
						var scale = animTime / 0.1f * 0.2f + 0.8f;
						mouth.SetLocalScaleXY(scale, scale);
					}
				}
			}
			else if (state == State.Happy)
			{
				animTime += Time.deltaTime;
                // Happy lasts 2 seconds. Sleep has no timer and lasts until Default is requested.
                if (animTime >= 2f)
                {
                    ChangeAnimation(State.Default);
                }
			}
		}

		public void ChangeAnimation(State val)
		{
			// While asleep, only Default is accepted; any other request is dropped.
			if (state == State.Sleep && val != State.Default)
				return;

			state = val;

			// Every change restores the mouth scale, so an interrupted Eat cannot leave the mouth
			// shrunk.
			mouth.SetLocalScaleXY(1f, 1f);
			if (state == State.Default)
			{
				ChangeEyeState(EyeState.Normal);
			}
			else if (state == State.Blink)
			{
				isClosing = true;
				animTime = 0;
				ChangeEyeState(EyeState.Close);
			}
			else if (state == State.Eat)
			{
				animTime = 0;
				eatTime = 0;
				ChangeEyeState(EyeState.Happy);
				ChangeMouthState(MouthState.Normal);
			}
			else if (state == State.Sleep)
			{
				ChangeEyeState(EyeState.Close);
				ChangeMouthState(MouthState.Normal);
			}
			else if (state == State.Happy)
			{
				animTime = 0;
				ChangeEyeState(EyeState.Happy);
				ChangeMouthState(MouthState.Normal);
			}
		}

		public void SetBoxColliderEnabled(bool val)
		{
			var r = transform.GetComponent<BoxCollider2D>();
			if (r != null) r.enabled = val;
			if (mouth != null)
			{
				r = mouth.GetComponent<BoxCollider2D>();
				if (r != null) r.enabled = val;
			}
		}

		public void SetBrow(int id, Transform copy)
		{
			if (browId == id)
				return;

			browId = id;

			// Slot 0 takes each new template. The Ill slot is looked up from the template's parent
			// only while it is empty, so after that it keeps the first Ill sprite found.
			browSprites[0] = copy.GetComponent<SpriteRenderer>();
			if (browSprites[1] == null)
				browSprites[1] = copy.parent.Find("Ill").GetComponent<SpriteRenderer>();

			ResetBrow();
		}

		public void ChangeBrowState(BrowState val)
		{
			if (browState == val)
				return;

			browState = val;
			ResetBrow();
		}

		void ResetBrow()
		{
			if (isIll)
			{
				// Illness overrides the brow state.
				ChangeSprite(brow, browSprites[(int)BrowState.Ill]);
			}
			else
			{
				ChangeSprite(brow, browSprites[(int)browState]);
			}
		}

		public void SetEye(int id, Transform copy)
		{
			if (eyeId == id)
				return;

			eyeId = id;

			eyeSprites[0] = copy.GetComponent<SpriteRenderer>();
			// The Close, Happy and Ill eye slots are filled once from siblings of the first
			// template; later calls keep them.
			if (eyeSprites[1] == null)
				eyeSprites[1] = copy.parent.Find("Close").GetComponent<SpriteRenderer>();
			if (eyeSprites[2] == null)
				eyeSprites[2] = copy.parent.Find("Happy").GetComponent<SpriteRenderer>();
			if (eyeSprites[3] == null)
				eyeSprites[3] = copy.parent.Find("Ill").GetComponent<SpriteRenderer>();

			ResetEye();
		}

		public void ChangeEyeState(EyeState val)
		{
			if (eyeState == val)
				return;

			eyeState = val;
			ResetEye();
		}

		void ResetEye()
		{
			if (isIll)
				ChangeSprite(eye, eyeSprites[(int)EyeState.Ill]);
			else
				ChangeSprite(eye, eyeSprites[(int)eyeState]);
		}

		public void SetNose(int id, Transform copy)
		{
			// A null template is ignored, so the previous nose stays. A null template passed to
			// SetFeature clears the feature instead.
			if (noseId == id || copy == null)
				return;

			noseId = id;
			ChangeSprite(nose, copy);
		}

		public void SetMouth(int id, Transform copy)
		{
			if (mouthId == id || copy == null)
				return;

			mouthId = id;

			mouthSprites[0] = copy.GetComponent<SpriteRenderer>();
			if (mouthSprites[1] == null)
				mouthSprites[1] = copy.parent.Find("Open").GetComponent<SpriteRenderer>();
			if (mouthSprites[2] == null)
				mouthSprites[2] = copy.parent.Find("Ill").GetComponent<SpriteRenderer>();

			ResetMouth();
		}

		public void ChangeMouthState(MouthState val)
		{
			if (mouthState == val)
				return;

			mouthState = val;
			ResetMouth();
		}

		void ResetMouth()
		{
			// The ill mouth replaces only the Normal mouth; an Open mouth still shows while ill.
			if (isIll && mouthState == MouthState.Normal)
				ChangeSprite(mouth, mouthSprites[(int)MouthState.Ill]);
			else
				ChangeSprite(mouth, mouthSprites[(int)mouthState]);
		}

		public void SetFeature(int id, Transform copy)
		{
			if (featureId == id)
				return;

			featureId = id;
			ChangeSprite(feature, copy);
		}

		/// <summary>
		/// The three Reset calls apply the change at once, without waiting for the next state
		/// change.
		/// </summary>
		public void IsIll(bool val)
		{
			isIll = val;
			ResetEye();
			ResetBrow();
			ResetMouth();
		}

		public enum BrowState
		{
			Normal, Ill
		}

		public enum EyeState
		{
			Normal,
			Close,
			Happy,
			Ill,
		}

		public enum MouthState
		{
			Normal,
			Open,
			Ill,
		}

		public enum State
		{
			Default,
			Blink,
			Eat,
			Sleep,
			Happy,
		}
	}
}
