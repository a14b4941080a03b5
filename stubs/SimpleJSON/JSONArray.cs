// Working replacement of the SimpleJSON library (not available here): a JSON array.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        // Out of range reads as null.
        public JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= list.Count)
                {
                    // The real SimpleJSON returns a JSONLazyCreator node here rather than null,
                    // and its indexer also has a setter.
                    return null;
                }
                return list[index];
            }
        }

        public int Count
        {
            get { return list.Count; }
        }

        public void Add(JSONNode value)
        {
            list.Add(value is null ? JSONNull.Instance : value);
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                list[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }
}
