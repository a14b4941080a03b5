using Game.Main.Event;
using Game.Core;
using UnityEngine;

namespace Game.Core.Loader
{
    /// <summary>
    /// 从Resources加载图片，加载完成后派发LOAD_COMPLETE
    /// Loads the sprites at a path from Resources and fires LOAD_COMPLETE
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
            this.resource = new Sprite[] { Resources.Load<Sprite>(this.path) };
            Fire(new BaseEvent(LoadEvent.LOAD_COMPLETE));
        }

        public override void Destroy()
        {
            base.Destroy();
            this.resource = null;
        }
    }
}
