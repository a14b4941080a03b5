/*
 * Shows the device's local time on an analog clock by rotating the Hour and Minute children. It
 * refreshes after every 60 seconds of accumulated frame time, and can shift the hours by a
 * whole-hour offset read from scriptParams.
 */
using Game.Main.Model;
using System;
using UnityEngine;

namespace Game.Component {
	public class ClockAItem : BaseItem {
		float timer;
		Transform hour;
		Transform minute;
		int difVal;

		public ClockAItem() : base() {

		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			hour = model.Find("Hour");
			minute = model.Find("Minute");

			// A non-numeric scriptParams leaves difVal at 0, so no offset is applied.
			int.TryParse(itemData.scriptParams, out difVal);

			UpdateTime(DateTime.Now.Hour % 12, DateTime.Now.Minute);
		}

		protected override void LateUpdate() {
			timer += Time.deltaTime;

			if (timer >= 60f) {
				timer = 0;

				UpdateTime(DateTime.Now.Hour % 12, DateTime.Now.Minute);
			}
		}

		void UpdateTime(float hourVal, float minuteVal) {
			//差值
			if (difVal > 0) {
				hourVal += difVal;

				if (hourVal > 12)
					hourVal -= 12;
			}

			minuteVal /= 60;
		
			// Both values become fractions of a full turn and are negated for clockwise rotation;
			// e.g. 3:30 gives minute 0.5 (-180°) and hour 3.5/12 ≈ 0.29 (-105°).
			hourVal = (hourVal + minuteVal) / 12;

			hour.localEulerAngles = new Vector3(0f, 0f, -360 * hourVal);
			minute.localEulerAngles = new Vector3(0f, 0f, -360 * minuteVal);
		}
	}
}
