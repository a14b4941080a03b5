// Stand-in for Unity's UnityEngine.Resources (the engine is not here): files under Resources/ beside the program.
// <path>.prefab (prefab text, see PrefabReader) -> a template GameObject (not live; Instantiate makes live copies);
// <path>.bytes or <path>.txt -> TextAsset. A Sprite or AudioClip (no image or sound files here) is a placeholder named
// after the path's last segment. Missing -> null. Loads are kept by path until UnloadUnusedAssets or Host.Reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // The folder read; the host may point it elsewhere.
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // All the assets at the path: here a file holds one (a placeholder sprite is never sliced); none when missing.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one != null ? new T[] { one } : new T[0];
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            path = path.Replace('\\', '/').Trim('/');
            string key = systemTypeInstance.Name + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && Object.Alive(o))
            {
                return o;
            }
            o = Read(path, systemTypeInstance);
            if (o != null)
            {
                cache[key] = o;
            }
            return o;
        }

        /// <summary>
        /// Returns nothing and only empties the cache here; Unity's UnloadUnusedAssets returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            cache.Clear();
        }

        internal static void Forget()
        {
            cache.Clear();
        }

        private static Object Read(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = Path.Combine(root, path);
            // Made even when no file is at the path, so never null here; Unity returns null for a
            // missing asset.
            if (type == typeof(Sprite))
            {
                return Sprite.Placeholder(name);
            }
            if (type == typeof(AudioClip))
            {
                return AudioClip.Placeholder(name);
            }
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                return PrefabReader.Read(File.ReadAllLines(file + ".prefab"), path + ".prefab");
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new string[] { ".bytes", ".txt", ".json" })
                {
                    if (File.Exists(file + ext))
                    {
                        return new TextAsset(File.ReadAllBytes(file + ext), name);
                    }
                }
            }
            return null;
        }
    }
}
