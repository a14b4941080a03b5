// Working replacement of the SimpleJSON library (not available here): a JSON number value.
using System.Text;

namespace SimpleJSON
{
    // Keeps the number as its invariant-culture text, so writing gives back exactly what was read or set.
    public class JSONNumber : JSONNode
    {
        private readonly string text;

        public JSONNumber(string text)
        {
            this.text = text;
        }

        public override string Value
        {
            get { return text; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append(text);
        }
    }
}
