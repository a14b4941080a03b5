/*
 * Creates one object with two AudioSources when constructed: a looping one for music and one for
 * short sounds. Both load their clips from Resources under PathConst.AUDIO. Items get their own
 * AudioPlayer, a separate source parented to them, which PlayAudio and StopAudio drive.
 */
using Game.Const;
using Game.Core;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 声音管理：背景音乐、音效和物件自己的播放器
    /// The sounds: the music, the sound effects and the items' own players
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        public static class AudioType
        {
            public const int SFX = 0;
        }

        private AudioSource music;
        private AudioSource sound;

        public AudioManager()
        {
            GameObject go = new GameObject("Audio");
            this.music = go.AddComponent<AudioSource>();
            this.music.loop = true;
            this.sound = go.AddComponent<AudioSource>();
        }

        public void PlayMusic(string name)
        {
            // Asking again for the clip that is already set leaves the music running instead of
            // restarting it; the check compares with the loaded asset's own name.
            if (this.music.clip != null && this.music.clip.name == name)
            {
                return;
            }
            this.music.clip = Resources.Load<AudioClip>(PathConst.AUDIO + name);
            this.music.Play();
        }

        public void PlaySound(string name, int type = AudioType.SFX)
        {
            // PlayOneShot lets sounds overlap on the one shared source rather than cutting each
            // other off.
            this.sound.PlayOneShot(Resources.Load<AudioClip>(PathConst.AUDIO + name));
        }

        public AudioPlayer CreateAudioPlayer(Transform parent, bool loop)
        {
            return new AudioPlayer(parent, loop);
        }

        public void PlayAudio(string name, bool loop, AudioPlayer player)
        {
            player.source.clip = Resources.Load<AudioClip>(PathConst.AUDIO + name);
            player.source.loop = loop;
            player.source.Play();
        }

        public void StopAudio(AudioPlayer player)
        {
            player.source.Stop();
        }
    }
}
