// Stand-in for Unity's UnityEngine.TextAsset (the engine is not here): a .bytes or .txt file from Resources.
namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        private byte[] data;

        internal TextAsset(byte[] data, string name)
        {
            this.data = data;
            this.name = name;
        }

        /// <summary>
        /// No text property here, unlike Unity's TextAsset.
        /// </summary>
        public byte[] bytes
        {
            get { return this.data; }
        }
    }
}
