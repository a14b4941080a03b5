// Stand-in for Unity's UnityEngine.UI.Text (the engine is not here): keeps its words and settings; Host.Describe shows the words.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public float lineSpacing = 1f;
    }
}
