/*
 * Shows the device's local time as two digit pairs, the 24-hour hour on Num1 and the minutes on
 * Num2. The digits are sprites taken by name from the model's SpriteAssets. The display refreshes
 * after every 60 seconds of accumulated frame time.
 */
using BasicScript.Component;
using Game.Main.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Component {
	public class ClockBItem : BaseItem {
		/// <summary>
		/// Caches each pair's two digit renderers by their parent transform, so the child lookups
		/// run once per pair.
		/// </summary>
		Dictionary<Transform, SpriteRenderer[]> numDic = new Dictionary<Transform, SpriteRenderer[]>();
		Transform num1Trans;
		Transform num2Trans;

		float timer;
		SpriteAssets spriteAssets;

		public ClockBItem() : base() {

		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			spriteAssets = model.GetComponent<SpriteAssets>();
			num1Trans = model.Find("Num1");
			num2Trans = model.Find("Num2");

			UpdateTime(DateTime.Now.Hour, DateTime.Now.Minute);
		}

		protected override void LateUpdate() {
			timer += Time.deltaTime;

			if (timer >= 60f) {
				timer = 0;

				UpdateTime(DateTime.Now.Hour, DateTime.Now.Minute);
			}
		}

		public void SetNumber(int num, Transform numTrans) {
			string[] digits = new string[2];

			// Single digits get a leading zero; e.g. 7 becomes "0","7" and 45 becomes "4","5". A
			// value of 100 or more would show only its first two digits.
			if (num < 10) {
				digits[0] = "0";
				digits[1] = num.ToString();
			} else {
				digits[0] = num.ToString().Substring(0, 1);
				digits[1] = num.ToString().Substring(1, 1);
			}

			SpriteRenderer[] rendererArr = new SpriteRenderer[2];

			if (numDic.ContainsKey(numTrans)) {
				rendererArr = numDic[numTrans];
			} else {
				rendererArr = new SpriteRenderer[2];
				rendererArr[0] = numTrans.Find("0").GetComponent<SpriteRenderer>();
				rendererArr[1] = numTrans.Find("1").GetComponent<SpriteRenderer>();

				numDic.Add(numTrans, rendererArr);
			}

			for (int i = 0; i < digits.Length; i++)
				rendererArr[i].sprite = spriteAssets.GetSprite(digits[i]);
		}

		void UpdateTime(float hourVal, float minuteVal) {
			SetNumber((int)hourVal, num1Trans);
			SetNumber((int)minuteVal, num2Trans);
		}
	}
}
