/*
 * Shows or hides one child of the model, named by the item's scriptParams, on each quick tap, and
 * saves whether it is Hide or Show.
 */
using Game.Main.Model;
using SimpleJSON;
using Game.XH;
using Game.Const;

namespace Game.Component {
	public class ClickShowItem : BaseItem {
		public enum State {
			Hide,
			Show
		}

		protected State state;

		public override void Init(ItemArchiveData data) {
			base.Init(data);

			SetState((State)data.state);
		}

		public override void QuicklyTouch(TouchEventData touchEventData) {
			base.QuicklyTouch(touchEventData);

			if (state == State.Hide)
				SetState(State.Show);
			else
				SetState(State.Hide);
		}

		/// <summary>
		/// State starts as Hide, so a saved Hide in Init returns early and leaves the child as
		/// authored.
		/// </summary>
		public virtual void SetState(State val) {
			if (state == val)
				return;

			state = val;

			if (state == State.Hide)
				model.Find(itemData.scriptParams).SetObjectActive(false);
			else
				model.Find(itemData.scriptParams).SetObjectActive(true);
		}

		public override void PackData(JSONObject obj) {
			base.PackData(obj);
			obj[AttributeName.STATE] = (int)state;
		}
	}
}
