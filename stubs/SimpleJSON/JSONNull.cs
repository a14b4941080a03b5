// Working replacement of the SimpleJSON library (not available here): the JSON null value.
using System.Text;

namespace SimpleJSON
{
    // One shared instance. Compares equal to C# null and converts like a missing key.
    public sealed class JSONNull : JSONNode
    {
        public static readonly JSONNull Instance = new JSONNull();

        private JSONNull()
        {
        }

        public override string Value
        {
            get { return null; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
