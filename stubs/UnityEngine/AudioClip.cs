// Stand-in for Unity's UnityEngine.AudioClip (the engine is not here): a placeholder sound that has only its name.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        internal static AudioClip Placeholder(string name)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            return c;
        }
    }
}
