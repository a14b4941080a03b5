// Stand-in for Unity's UnityEngine.AudioSource (the engine is not here): keeps clip and loop; a clip that starts
// writes one line "[audio] <clip name>" to the console.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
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
        }
    }
}
