using Game.Main.Event;
using Game.Core;
using UnityEngine;

namespace Game.Core.Loader
{
    /// <summary>
    /// 从Resources加载路径下的所有图片，加载到了才派发LOAD_COMPLETE
    /// Loads all the sprites at a path from Resources (a sliced sheet's too) and fires LOAD_COMPLETE when there are any
    /// </summary>
    public class SpriteLoader : EventObject
    {
        public Sprite[] resource;

        private string path;

        public SpriteLoader(string path, string resourceName, bool isAsync)
        {
            this.path = path;
        }

        public void Load()
        {
            // Resources.LoadAll gives an empty array when the path holds no sprites. In that case
            // LOAD_COMPLETE is never fired, so listeners get no signal for a missing path.
            this.resource = Resources.LoadAll<Sprite>(this.path);
            if (this.resource.Length > 0)
            {
                Fire(new BaseEvent(LoadEvent.LOAD_COMPLETE));
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            this.resource = null;
        }
    }
}
