// Working replacement of the SimpleJSON library (not available here): a JSON true/false value.
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Wraps one JSON true or false, readable as text, as a bool or as 1/0.
    /// </summary>
    public class JSONBool : JSONNode
    {
        private readonly bool data;

        public JSONBool(bool data)
        {
            this.data = data;
        }

        public override string Value
        {
            get { return data ? "true" : "false"; }
        }

        public override bool AsBool
        {
            get { return data; }
        }

        public override int AsInt
        {
            get { return data ? 1 : 0; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append(data ? "true" : "false");
        }
    }
}
