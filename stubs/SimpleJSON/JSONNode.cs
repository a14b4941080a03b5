// Working replacement of the SimpleJSON library (not available here): the base node, conversions and the parser.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    // Base of every JSON value. A missing key or index reads as a C# null;
    // a null node (or JSONNull) converts to 0 / 0f / false / null string.
    public abstract class JSONNode
    {
        // Text of a value node; the JSON text for objects and arrays; null for JSONNull.
        public virtual string Value
        {
            get { return ToString(); }
        }

        public JSONObject AsObject
        {
            get { return this as JSONObject; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual int AsInt
        {
            get
            {
                int i;
                string s = Value;
                if (s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    return i;
                }
                return (int)ParseDouble(s);
            }
        }

        public virtual uint AsUInt
        {
            get
            {
                uint u;
                string s = Value;
                if (s != null && uint.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out u))
                {
                    return u;
                }
                return (uint)ParseDouble(s);
            }
        }

        public virtual float AsFloat
        {
            get
            {
                float f;
                string s = Value;
                if (s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                {
                    return f;
                }
                return 0f;
            }
        }

        // "true"/"false" text, otherwise any non-zero number is true.
        public virtual bool AsBool
        {
            get
            {
                bool b;
                string s = Value;
                if (s != null && bool.TryParse(s, out b))
                {
                    return b;
                }
                // Text that is neither true/false nor a number gives false here, while
                // SimpleJSON's AsBool gives true for any non-empty text it cannot read as
                // true/false.
                return ParseDouble(s) != 0.0;
            }
        }

        private static double ParseDouble(string s)
        {
            double d;
            if (s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            return 0.0;
        }

        // Compact JSON text.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        // Null for empty input; FormatException for malformed text.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            // This parser takes only standard JSON and throws FormatException on anything else,
            // unlike SimpleJSON's parser, which also accepts unquoted tokens such as keys without
            // quotes.
            Parser p = new Parser(text);
            JSONNode node = p.ReadValue();
            p.SkipSpace();
            if (p.pos != text.Length)
            {
                p.Fail("unexpected text after the value");
            }
            return node;
        }

        // ---- conversions into nodes ----

        public static implicit operator JSONNode(string s)
        {
            if (s == null)
            {
                return JSONNull.Instance;
            }
            return new JSONString(s);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNumber(n.ToString(CultureInfo.InvariantCulture));
        }

        public static implicit operator JSONNode(uint n)
        {
            return new JSONNumber(n.ToString(CultureInfo.InvariantCulture));
        }

        // Without it a byte (e.g. Color32.r) could go to int or uint: ambiguous.
        public static implicit operator JSONNode(byte n)
        {
            return new JSONNumber(n.ToString(CultureInfo.InvariantCulture));
        }

        // NaN and infinities are not JSON numbers: they are stored as strings.
        public static implicit operator JSONNode(float n)
        {
            string s = n.ToString("R", CultureInfo.InvariantCulture);
            if (float.IsNaN(n) || float.IsInfinity(n))
            {
                return new JSONString(s);
            }
            return new JSONNumber(s);
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONBool(b);
        }

        // ---- conversions out of nodes ----

        private static bool IsNull(JSONNode n)
        {
            return n is null || n is JSONNull;
        }

        public static implicit operator string(JSONNode n)
        {
            return IsNull(n) ? null : n.Value;
        }

        public static implicit operator int(JSONNode n)
        {
            return IsNull(n) ? 0 : n.AsInt;
        }

        public static implicit operator uint(JSONNode n)
        {
            return IsNull(n) ? 0u : n.AsUInt;
        }

        public static implicit operator float(JSONNode n)
        {
            return IsNull(n) ? 0f : n.AsFloat;
        }

        public static implicit operator bool(JSONNode n)
        {
            return IsNull(n) ? false : n.AsBool;
        }

        // ---- equality: a JSONNull equals null; a string compares by text; otherwise by reference ----

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aNull = IsNull(a);
            bool bNull = b is null || b is JSONNull;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            string s = b as string;
            if (s != null)
            {
                // Comparing with a string by its text is this stub's own rule; SimpleJSON's
                // operator treats JSONNull and null alike but compares other operands by
                // reference, so a node never equals a string there.
                return a.Value == s;
            }
            return false;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // ---- writing helpers ----

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- the parser (recursive descent over standard JSON) ----

        private sealed class Parser
        {
            private readonly string text;
            public int pos;

            public Parser(string text)
            {
                this.text = text;
            }

            public void Fail(string what)
            {
                throw new FormatException("JSON parse error at " + pos + ": " + what);
            }

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
            }

            public JSONNode ReadValue()
            {
                SkipSpace();
                if (pos >= text.Length)
                {
                    Fail("unexpected end");
                }
                char c = text[pos];
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return new JSONString(ReadString());
                    case 't': ReadWord("true"); return new JSONBool(true);
                    case 'f': ReadWord("false"); return new JSONBool(false);
                    case 'n': ReadWord("null"); return JSONNull.Instance;
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                {
                    return ReadNumber();
                }
                Fail("unexpected character '" + c + "'");
                return null;
            }

            private void ReadWord(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
                {
                    Fail("expected " + word);
                }
                pos += word.Length;
            }

            private JSONNode ReadNumber()
            {
                int start = pos;
                while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
                {
                    pos++;
                }
                string s = text.Substring(start, pos - start);
                double d;
                if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    pos = start;
                    Fail("bad number '" + s + "'");
                }
                return new JSONNumber(s);
            }

            private string ReadString()
            {
                pos++; // opening quote
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        Fail("unterminated string");
                    }
                    char c = text[pos++];
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                    {
                        Fail("unterminated string");
                    }
                    char e = text[pos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length
                                || !int.TryParse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                Fail("bad \\u escape");
                            }
                            else
                            {
                                sb.Append((char)code);
                                pos += 4;
                            }
                            break;
                        default:
                            Fail("bad escape '\\" + e + "'");
                            break;
                    }
                }
            }

            private JSONObject ReadObject()
            {
                pos++; // '{'
                JSONObject obj = new JSONObject();
                SkipSpace();
                if (pos < text.Length && text[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace();
                    if (pos >= text.Length || text[pos] != '"')
                    {
                        Fail("expected a key");
                    }
                    string key = ReadString();
                    SkipSpace();
                    if (pos >= text.Length || text[pos] != ':')
                    {
                        Fail("expected ':'");
                    }
                    pos++;
                    obj[key] = ReadValue();
                    SkipSpace();
                    if (pos >= text.Length)
                    {
                        Fail("unterminated object");
                    }
                    char c = text[pos++];
                    if (c == '}')
                    {
                        return obj;
                    }
                    if (c != ',')
                    {
                        pos--;
                        Fail("expected ',' or '}'");
                    }
                }
            }

            private JSONArray ReadArray()
            {
                pos++; // '['
                JSONArray arr = new JSONArray();
                SkipSpace();
                if (pos < text.Length && text[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ReadValue());
                    SkipSpace();
                    if (pos >= text.Length)
                    {
                        Fail("unterminated array");
                    }
                    char c = text[pos++];
                    if (c == ']')
                    {
                        return arr;
                    }
                    if (c != ',')
                    {
                        pos--;
                        Fail("expected ',' or ']'");
                    }
                }
            }
        }
    }
}
