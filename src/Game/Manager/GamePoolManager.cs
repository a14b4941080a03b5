/*
 * Reuses objects loaded by Resources path. Spawn takes an inactive live instance for the path or
 * creates a new one. Despawn deactivates and detaches an object Spawn made and puts it back under
 * its recorded path, and destroys any other object. Entries in paths are never removed, so a
 * reused object keeps its path.
 */
using System.Collections.Generic;
using Game.Core;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 对象池：按资源路径取出和放回特效等对象
    /// A pool of objects (effects and the like), taken out and put back by resource path
    /// </summary>
    public class GamePoolManager : Singleton<GamePoolManager>
    {
        /// <summary>
        /// Inactive instances for each path, used as a stack: the last one put back is the first
        /// reused.
        /// </summary>
        private Dictionary<string, List<Transform>> pool = new Dictionary<string, List<Transform>>();
        private Dictionary<Transform, string> paths = new Dictionary<Transform, string>();

        public Transform Spawn(string path)
        {
            List<Transform> list;
            if (this.pool.TryGetValue(path, out list))
            {
                while (list.Count > 0)
                {
                    Transform t = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    // A pooled object destroyed elsewhere compares equal to null in Unity, so it
                    // is dropped and the next one is tried.
                    if (t != null)
                    {
                        t.gameObject.SetActive(true);
                        return t;
                    }
                }
            }
            Transform obj = Create(path);
            this.paths[obj] = path;
            return obj;
        }

        public void Despawn(Transform obj)
        {
            string path;
            if (obj == null)
            {
                return;
            }
            //不是池里取出的（如 EffectManager 显示的特效）就直接销毁
            if (!this.paths.TryGetValue(obj, out path))
            {
                Object.Destroy(obj.gameObject);
                return;
            }
            obj.gameObject.SetActive(false);
            // Unparenting keeps the pooled object from being destroyed along with its former
            // parent.
            obj.SetParent(null);
            List<Transform> list;
            if (!this.pool.TryGetValue(path, out list))
            {
                list = new List<Transform>();
                this.pool.Add(path, list);
            }
            list.Add(obj);
        }

        //资源不在时用一个同名的空物体代替
        public static Transform Create(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
            // The name is the text after the last slash, e.g. "prefabs/effect/hit" gives "hit";
            // with no slash, LastIndexOf gives -1, so the whole path is used.
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            go.SetActive(true);
            return go.transform;
        }
    }
}
