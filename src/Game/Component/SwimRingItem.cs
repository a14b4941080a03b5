/*
 * A swim ring that accepts only bath-duck items, which must still pass the base placement rules.
 */
using Game.Const;
using Game.Main.Model;
using UnityEngine;

namespace Game.Component {
	public class SwimRingItem : BaseItem {
		public SwimRingItem() { 
		}

		public override void Init(ItemArchiveData data) {
			base.Init(data);
		}

		public override bool CanPlaceItem(BaseItem item) {
			if (item.itemData.scriptType != ItemScriptTypeConst.BATH_DUCK) {
				return false;
			}
			return base.CanPlaceItem (item);
		}
	}
}
