// Working replacement of the SimpleJSON library (not available here): a JSON string value.
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private readonly string data;

        public JSONString(string data)
        {
            this.data = data ?? "";
        }

        public override string Value
        {
            get { return data; }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            WriteString(sb, data);
        }
    }
}
