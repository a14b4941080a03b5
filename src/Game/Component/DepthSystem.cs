using Game.Const;
using Game.Core;
using Game.Main.View;

namespace Game.Component
{
    /// <summary>
    /// 物件的深度：挂在父物件的哪一层，前后子物件占的厚度
    /// An item's depth: the layer of its parent it hangs in, and how thick its children make it in front and behind
    /// </summary>
    public class DepthSystem
    {
        public BaseItem item;
        public BaseItem.DepthType depthType;
        public float frontThickness;            //前面的子物件占的z
        public float backThickness;             //后面的子物件占的z

        public DepthSystem(BaseItem item)
        {
            this.item = item;
        }

        //重新算厚度
        public void UpdateThickness()
        {
            this.frontThickness = 0f;
            this.backThickness = 0f;
            for (int i = 0; i < this.item.childItems.Count; i++)
            {
                DepthSystem child = this.item.childItems[i].depthSystem;
                child.UpdateThickness();
                float val = ZAxisConst.ITEM_FRONT_GAP + child.frontThickness + child.backThickness;
                if (child.depthType == BaseItem.DepthType.Front || child.depthType == BaseItem.DepthType.Ahead)
                {
                    this.frontThickness += val;
                }
                else
                {
                    this.backThickness += val;
                }
            }
        }

        //重排整个场景的深度（从最底的父物件开始）
        public void SortBaseNode()
        {
            Singleton<Scene>.Instance.SortDepth();
        }
    }
}
