/*
 * A swing that rocks while an item is attached, tilting the model by the sine of a phase times an
 * amplitude in degrees. Releasing the last child starts a stop stage in which the swing settles
 * one half-swing at a time.
 */
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using System;
using UnityEngine;

namespace Game.Component {
	public class SwingItem : BaseItem {
		private bool isShake;
		private bool isContinueShake;
		private float curVal;
		private float curSinVal;
		private int nextIndex;
		private int stopAnimStage;
		private float shakeAngle;

		private const float SHAKE_ANGLE = 5f;

		public SwingItem() { 
		}

		private Transform swing;

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			this.swing = this.model.Find ("Swing");
		}

		protected override void LateUpdate() {
			base.LateUpdate ();

			if (isShake) {
				if (this.isContinueShake) {
					// Scales speed by 5 over the current amplitude. A swing caught mid-settle at
					// amplitude 1 runs at 7.5 instead of 1.5 radians per second until the cycle
					// ends and full amplitude returns.
					this.curVal += Time.deltaTime * 1.5f * (SHAKE_ANGLE / shakeAngle);
					if (this.curVal >= Mathf.PI * 2) {
						this.curVal = 0;
						this.isContinueShake = false;
						this.shakeAngle = SHAKE_ANGLE;
					}
				} else {
					this.curVal += Time.deltaTime * 1.5f;
				}
				this.curSinVal = Mathf.Sin (this.curVal);

				this.model.SetLocalRotationZ (this.curSinVal * shakeAngle);
			} else {
				if (this.stopAnimStage != 0) {
					this.curVal += Time.deltaTime * 1.5f * (SHAKE_ANGLE / shakeAngle);
					// Clamps the phase to the next zero crossing, nextIndex times pi, so the
					// amplitude change below happens where the sine is zero and the tilt does not
					// jump.
					if (this.curVal >= nextIndex * Mathf.PI) {
						this.curVal = nextIndex * Mathf.PI;
					}
					this.curSinVal = Mathf.Sin (this.curVal);

					this.model.SetLocalRotationZ (this.curSinVal * shakeAngle);

					if (this.curVal >= nextIndex * Mathf.PI - 0.00001f) {
						this.nextIndex++;

						// Amplitude steps down by 2 while above 2, else by 1. From 5 it goes 5, 3,
						// 1, 0, and reaching 0 ends the stop stage.
						if (shakeAngle > 2) {
							shakeAngle -= 2;
						} else {
							shakeAngle -= 1;
						}

						if (shakeAngle <= 0) {
							shakeAngle = 0;
							this.stopAnimStage = 0;
						}
					}
				}
			}
		}

		public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition) {
			bool attached = base.AttachItem (item, depthType, attachType, updatePosition);
			if (attached) {
				this.isShake = true;
				this.stopAnimStage = 0;
				// Zero amplitude means the swing is at rest, so a fresh rock starts. Otherwise the
				// current phase is kept and the catch-up cycle runs.
				if (this.shakeAngle == 0) {
					this.shakeAngle = SHAKE_ANGLE;
					this.curVal = 0;
					this.isContinueShake = false;
				} else {
					this.curVal %= Mathf.PI * 2;
					this.isContinueShake = true;
				}
			}
			return attached;
		}

		public override void ReleaseAttachItem(BaseItem item) {
			base.ReleaseAttachItem(item);
			if (childItems.Count <= 0) {
				this.isShake = false;
				this.curVal %= Mathf.PI * 2;
				// Picks the first zero crossing ahead: phase 1 settles toward pi, phase 4 toward 2
				// pi.
				if (this.curVal >= Mathf.PI) {
					this.nextIndex = 2;
				} else {
					this.nextIndex = 1;
				}
				this.stopAnimStage = 1;
			}
		}

		public override Transform GetSitPoint() {
			return this.swing.Find ("SitPoint");
		}
	}
}
