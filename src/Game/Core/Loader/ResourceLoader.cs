using Game.Main.Event;
using Game.Core;
using UnityEngine;

namespace Game.Core.Loader
{
    /// <summary>
    /// 从Resources加载预设，加载完成后派发LOAD_COMPLETE
    /// Loads a prefab from Resources and fires LOAD_COMPLETE when it is there
    /// </summary>
    public class ResourceLoader : EventObject
    {
        public Object resource;

        private string path;
        private string resourceName;

        //资源都在本地，isAsync不影响加载/Everything is local, so isAsync changes nothing
        public ResourceLoader(string path, string resourceName, bool isAsync = true)
        {
            this.path = path;
            this.resourceName = resourceName;
        }

        public void Load()
        {
            this.resource = Resources.Load(this.path);
            if (this.resource == null)
            {
                Trace.LogError("资源不存在/Missing resource: " + this.path + " (" + this.resourceName + ")");
                return;
            }
            Fire(new BaseEvent(LoadEvent.LOAD_COMPLETE));
        }

        public override void Destroy()
        {
            base.Destroy();
            this.resource = null;
        }
    }
}
