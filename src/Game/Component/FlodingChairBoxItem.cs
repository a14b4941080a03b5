/*
 * Works as a container for folding chairs that turns away any item which is carrying children of
 * its own. All other items are judged by the base placement rules.
 */
namespace Game.Component
{
    public class FlodingChairBoxItem : BaseItem
    {
        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        public override bool CanPlaceItem(BaseItem item)
        {
            if (item.childItems.Count > 0)
            {
                return false;
            }
            return base.CanPlaceItem(item);
        }
    }
}
