using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 一个播放声音的对象，跟随它的父节点
    /// One sound player, on an object that follows its parent
    /// </summary>
    public class AudioPlayer
    {
        public AudioSource source;

        public AudioPlayer(Transform parent, bool loop)
        {
            GameObject go = new GameObject("AudioPlayer");
            go.transform.SetParent(parent, false);
            this.source = go.AddComponent<AudioSource>();
            this.source.loop = loop;
        }
    }
}
