// Working replacement of the SimpleJSON library (not available here): a JSON object, keys kept in insertion order.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        // Missing key reads as null. Setting null stores a JSONNull (written as null).
        public JSONNode this[string key]
        {
            get
            {
                JSONNode n;
                return items.TryGetValue(key, out n) ? n : null;
            }
            set
            {
                Add(key, value);
            }
        }

        // Adds the key, or replaces its value in place if it is already there.
        public void Add(string key, JSONNode value)
        {
            if (value is null)
            {
                value = JSONNull.Instance;
            }
            if (!items.ContainsKey(key))
            {
                order.Add(key);
            }
            items[key] = value;
        }

        // Returns the removed node, or null if the key was absent.
        public JSONNode Remove(string key)
        {
            JSONNode n;
            if (!items.TryGetValue(key, out n))
            {
                return null;
            }
            items.Remove(key);
            order.Remove(key);
            return n;
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, order[i]);
                sb.Append(':');
                items[order[i]].WriteTo(sb);
            }
            sb.Append('}');
        }
    }
}
