/*
 * Maps a named posture onto state changes for two hands and two legs. It also routes directional
 * "power" impulses to the limbs, but only while the character is idle. Posture changes must go
 * through ChangeAnimation so that animName and the limb states stay in sync.
 */
using UnityEngine;

namespace Game.Component.Character
{
	public class CharacterAnimator
	{
		Hand leftHand;
		Hand rightHand;
		Leg leftLeg;
		Leg rightLeg;

		public AnimName animName;

		public CharacterAnimator(Hand leftHand, Hand rightHand, Leg leftLeg, Leg rightLeg)
		{
			this.leftHand = leftHand;
			this.rightHand = rightHand;
			this.leftLeg = leftLeg;
			this.rightLeg = rightLeg;
		}

		public void ChangeAnimation(AnimName val)
		{
			// animName starts as Idle, the enum's zero value. A first ChangeAnimation(Idle)
			// therefore returns here and leaves the limbs in whatever state they already had.
			if (animName == val)
				return;

			animName = val;
			//呼吸状态！
			if (animName == AnimName.Idle)
			{
				leftLeg.ChangeState(Leg.State.Default);
				rightLeg.ChangeState(Leg.State.Default);
				leftHand.ChangeState(Hand.State.Default);
				rightHand.ChangeState(Hand.State.Default);
			}
			else if (animName == AnimName.Sit)
			{
				leftLeg.ChangeState(Leg.State.Sit);
				rightLeg.ChangeState(Leg.State.Sit);
				leftHand.ChangeState(Hand.State.Default);
				rightHand.ChangeState(Hand.State.Default);
			}
			else if (animName == AnimName.LieLeft)
			{
				leftLeg.ChangeState(Leg.State.LieLeft);
				rightLeg.ChangeState(Leg.State.LieLeft);
				leftHand.ChangeState(Hand.State.LieLeft);
				rightHand.ChangeState(Hand.State.LieLeft);
			}
			else if (animName == AnimName.LieRight)
			{
				leftLeg.ChangeState(Leg.State.LieRight);
				rightLeg.ChangeState(Leg.State.LieRight);
				leftHand.ChangeState(Hand.State.LieRight);
				rightHand.ChangeState(Hand.State.LieRight);
			}
			else if (animName == AnimName.LieCenter)
			{
				// LieCenter sets the same limb states as Idle; only animName differs, and AddPower
				// reacts to Idle alone.
				leftLeg.ChangeState(Leg.State.Default);
				rightLeg.ChangeState(Leg.State.Default);
				leftHand.ChangeState(Hand.State.Default);
				rightHand.ChangeState(Hand.State.Default);
			}
		}

		public void AddPower(int dir, float val)
		{
			// Impulses are dropped in every posture other than Idle.
			if (animName == AnimName.Idle)
			{
				// dir 0 pushes both hands up. dir 1 pushes the left hand and left leg down and the
				// right hand and right leg up. dir 2 is the mirror of dir 1. Any other dir value
				// does nothing.
				if (dir == 0)
				{
					leftHand.AddUpPower(val);
					rightHand.AddUpPower(val);
				}
				else if (dir == 1)
				{
					leftHand.AddDownPower(val);
					rightHand.AddUpPower(val);
					leftLeg.AddDownPower(val);
					rightLeg.AddUpPower(val);
				}
				else if (dir == 2)
				{
					leftHand.AddUpPower(val);
					rightHand.AddDownPower(val);
					leftLeg.AddUpPower(val);
					rightLeg.AddDownPower(val);
				}
			}
		}

		public enum AnimName
		{
			Idle,
			Sit,
			LieLeft,
			LieRight,
			LieCenter,
		}
	}
}
