/*
 * A create-item machine that plays a paper sound each time an attached item is released, after the
 * base release runs.
 */
using Game.Core;
using Game.Manager;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component {
	public class TissueBoxItem : CreateItemMachineItem {
		public TissueBoxItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		public override void ReleaseAttachItem(BaseItem item) {
			base.ReleaseAttachItem(item);

			Singleton<AudioManager>.Instance.PlaySound (Const.AudioConst.PAPER);
		}
	}
}
