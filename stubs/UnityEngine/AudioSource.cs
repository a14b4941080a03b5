// Stand-in for Unity's UnityEngine.AudioSource (the engine is not here): keeps clip and state; a clip that starts
// writes one line "[audio] <clip name>" to the console.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private double started;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool playOnAwake = true;
        public float time;

        // A clip without loop ends after its length (a placeholder lasts 1 s of game time).
        public bool isPlaying
        {
            get { return this.playing && this.clip != null && (this.loop || Time.now < this.started + this.clip.length); }
        }

        public void Play()
        {
            this.playing = this.clip != null;
            this.started = Time.now;
            if (this.clip != null)
            {
                Console.Out.WriteLine("[audio] " + this.clip.name);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                Console.Out.WriteLine("[audio] " + clip.name);
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            PlayOneShot(clip);
        }

        public void Stop()
        {
            this.playing = false;
        }

        public void Pause()
        {
            this.playing = false;
        }

        public void UnPause()
        {
            this.playing = this.clip != null;
        }
    }
}
