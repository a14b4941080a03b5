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

        public void Stop()
        {
            this.playing = false;
        }
    }
}
