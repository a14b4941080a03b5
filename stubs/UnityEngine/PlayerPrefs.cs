// Stand-in for Unity's UnityEngine.PlayerPrefs (the engine is not here): key=value lines in prefs.txt in
// Application.persistentDataPath, read when first needed and written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            int i;
            return Values().TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values())
            {
                sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
            }
            File.WriteAllText(FilePath(), sb.ToString());
        }

        // Host reset: read the file again next time.
        internal static void Forget()
        {
            values = null;
        }

        private static void Set(string key, string value)
        {
            Values()[key] = value;
            Save();
        }

        private static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, "prefs.txt");
        }

        private static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                string path = FilePath();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0)
                        {
                            values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
                        }
                    }
                }
            }
            return values;
        }

        // Keys and values are one line each: \ n = are escaped.
        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    char c = s[i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
