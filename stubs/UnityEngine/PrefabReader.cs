// Part of the stand-in engine (not a Unity type): reads the prefab text format into a template GameObject.
//
// One line per GameObject, two spaces of indent per level; blank lines and lines starting with '#' are skipped.
// A line: the name (no spaces), then optional tokens in any order:
//   x,y or x,y,z   local position          rot=deg   z rotation        scale=s or scale=sx,sy   (z scale stays 1)
//   off            inactive                layer=N
// and components, each `Name` or `Name(values)` (values split on commas, except Text which takes all its words):
//   RectTransform(w,h)               makes the transform a RectTransform of that size
//   SpriteRenderer(sprite[,r,g,b[,a]])   Image(sprite[,r,g,b[,a]][,noraycast][,fill=f])   colours as 0-255 numbers
//   Text(any words, commas too)      Button      CanvasGroup(alpha)      Canvas(sortingOrder)     Camera(size)
//   BoxCollider2D(w,h[,offx,offy][,trigger])
//   ScrollRect(content path below it, default its first child[,horizontal][,vertical])
//   AudioSource(clip[,loop])   ParticleSystem   MeshRenderer
//   The word `disabled` among an engine component's values turns it off.
// Any other Name is a component class found by its simple name (the game's first): its values go, in order, to its
// public instance fields (base class first, each class in declaration order); an empty value skips its field. Values are
// converted by field type: numbers, bool, string, enums (name or number), Sprite / AudioClip (placeholder by name),
// Vector2/Vector3/Color (parts split on '|', colour 0-255), arrays and Lists (items split on '|'), and
// GameObject / Transform / components by a path below the object ("." is the object itself).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        private static Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Read(string[] lines, string source)
        {
            World.building++;
            int lineNo = 0;
            try
            {
                GameObject root = null;
                List<GameObject> stack = new List<GameObject>();
                List<Action> late = new List<Action>();
                for (lineNo = 1; lineNo <= lines.Length; lineNo++)
                {
                    string raw = lines[lineNo - 1].TrimEnd('\r', ' ', '\t');
                    string text = raw.TrimStart(' ');
                    if (text.Length == 0 || text.StartsWith("#"))
                    {
                        continue;
                    }
                    int spaces = raw.Length - text.Length;
                    if (spaces % 2 != 0 || text[0] == '\t')
                    {
                        throw new FormatException("indent must be two spaces a level");
                    }
                    int depth = spaces / 2;
                    if (depth > stack.Count || (depth == 0 && root != null))
                    {
                        throw new FormatException(depth == 0 ? "a second root object" : "indented too deep");
                    }
                    List<string> tokens = Tokens(text);
                    GameObject go = new GameObject(tokens[0]);
                    if (depth == 0)
                    {
                        root = go;
                    }
                    else
                    {
                        Transform parent = stack[depth - 1].tr;
                        go.tr.parentT = parent;
                        parent.children.Add(go.tr);
                    }
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    for (int i = 1; i < tokens.Count; i++)
                    {
                        Apply(go, tokens[i], late);
                    }
                }
                if (root == null)
                {
                    throw new FormatException("no object");
                }
                lineNo = 0;
                foreach (Action a in late)
                {
                    a();
                }
                return root;
            }
            catch (Exception e)
            {
                throw new FormatException("prefab " + source + (lineNo > 0 ? " line " + lineNo : "") + ": " + e.Message, e);
            }
            finally
            {
                World.building--;
            }
        }

        // Split on spaces outside parentheses.
        private static List<string> Tokens(string text)
        {
            List<string> list = new List<string>();
            int depth = 0;
            int start = -1;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ' ';
                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                if (c == ' ' && depth <= 0)
                {
                    if (start >= 0)
                    {
                        list.Add(text.Substring(start, i - start));
                        start = -1;
                    }
                }
                else if (start < 0)
                {
                    start = i;
                }
            }
            if (depth != 0)
            {
                throw new FormatException("unbalanced parentheses");
            }
            return list;
        }

        private static void Apply(GameObject go, string token, List<Action> late)
        {
            float[] numbers = Numbers(token);
            if (numbers != null && (numbers.Length == 2 || numbers.Length == 3))
            {
                go.tr.localPos = new Vector3(numbers[0], numbers[1], numbers.Length == 3 ? numbers[2] : 0f);
                return;
            }
            if (token == "off")
            {
                go.selfActive = false;
                return;
            }
            if (token.StartsWith("rot="))
            {
                go.tr.localEuler = new Vector3(0f, 0f, Float(token.Substring(4)));
                return;
            }
            if (token.StartsWith("scale="))
            {
                float[] s = Numbers(token.Substring(6));
                if (s == null || s.Length > 2)
                {
                    throw new FormatException("bad " + token);
                }
                go.tr.localScl = new Vector3(s[0], s.Length > 1 ? s[1] : s[0], 1f);
                return;
            }
            if (token.StartsWith("layer="))
            {
                go.layer = int.Parse(token.Substring(6), CultureInfo.InvariantCulture);
                return;
            }
            int open = token.IndexOf('(');
            string name = open < 0 ? token : token.Substring(0, open);
            string inside = open < 0 ? "" : token.Substring(open + 1, token.Length - open - 2);
            if (open >= 0 && !token.EndsWith(")"))
            {
                throw new FormatException("bad component " + token);
            }
            AddComponent(go, name, inside, late);
        }

        private static void AddComponent(GameObject go, string name, string inside, List<Action> late)
        {
            if (name == "Text")
            {
                go.AddComponent<Text>().text = inside;
                return;
            }
            List<string> v = new List<string>(inside.Length == 0 ? new string[0] : inside.Split(','));
            for (int i = 0; i < v.Count; i++)
            {
                v[i] = v[i].Trim();
            }
            bool disabled = v.Remove("disabled");
            bool trigger = v.Remove("trigger");
            bool noraycast = v.Remove("noraycast");
            bool loop = v.Remove("loop");
            bool horizontal = v.Remove("horizontal");
            bool vertical = v.Remove("vertical");
            Component c;
            switch (name)
            {
                case "RectTransform":
                    World.MakeRect(go);
                    if (v.Count >= 2)
                    {
                        ((RectTransform)go.tr).sizeDelta = new Vector2(Float(v[0]), Float(v[1]));
                    }
                    return;
                case "SpriteRenderer":
                    SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                    sr.sprite = SpriteOf(At(v, 0));
                    sr.color = ColourOf(v, 1, Color.white);
                    sr.enabled = !disabled;
                    return;
                case "Image":
                    Image img = go.AddComponent<Image>();
                    string fill = v.Find(s => s.StartsWith("fill="));
                    if (fill != null)
                    {
                        v.Remove(fill);
                        img.fillAmount = Float(fill.Substring(5));
                    }
                    img.sprite = SpriteOf(At(v, 0));
                    img.color = ColourOf(v, 1, Color.white);
                    img.raycastTarget = !noraycast;
                    c = img;
                    break;
                case "CanvasGroup":
                    CanvasGroup g = go.AddComponent<CanvasGroup>();
                    g.alpha = At(v, 0) != "" ? Float(v[0]) : 1f;
                    c = g;
                    break;
                case "Canvas":
                    Canvas cv = go.AddComponent<Canvas>();
                    cv.sortingOrder = At(v, 0) != "" ? (int)Float(v[0]) : 0;
                    c = cv;
                    break;
                case "Camera":
                    Camera cam = go.AddComponent<Camera>();
                    cam.orthographicSize = At(v, 0) != "" ? Float(v[0]) : 5f;
                    c = cam;
                    break;
                case "BoxCollider2D":
                    BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                    box.size = new Vector2(At(v, 0) != "" ? Float(v[0]) : 1f, At(v, 1) != "" ? Float(v[1]) : 1f);
                    box.offset = new Vector2(At(v, 2) != "" ? Float(v[2]) : 0f, At(v, 3) != "" ? Float(v[3]) : 0f);
                    box.isTrigger = trigger;
                    c = box;
                    break;
                case "ScrollRect":
                    ScrollRect scroll = go.AddComponent<ScrollRect>();
                    if (horizontal || vertical)
                    {
                        scroll.horizontal = horizontal;
                        scroll.vertical = vertical;
                    }
                    string path = At(v, 0);
                    late.Add(() =>
                    {
                        Transform t = path != "" ? go.tr.Find(path) : (go.tr.childCount > 0 ? go.tr.GetChild(0) : null);
                        if (t == null)
                        {
                            throw new FormatException("ScrollRect content not found: " + path);
                        }
                        World.MakeRect(t.gameObject);
                        scroll.content = (RectTransform)t.gameObject.tr;
                    });
                    c = scroll;
                    break;
                case "AudioSource":
                    AudioSource audio = go.AddComponent<AudioSource>();
                    audio.clip = At(v, 0) != "" ? Resources.Load<AudioClip>(v[0]) : null;
                    audio.loop = loop;
                    c = audio;
                    break;
                case "MeshRenderer":
                    go.AddComponent<MeshRenderer>().enabled = !disabled;
                    return;
                default:
                    Type type = FindType(name);
                    c = go.AddComponent(type);
                    if (type.Assembly != typeof(PrefabReader).Assembly)
                    {
                        SetFields(c, v, late);
                        return;
                    }
                    break;
            }
            Behaviour b = c as Behaviour;
            if (b != null && disabled)
            {
                b.on = false;
            }
        }

        // Public instance fields, base class first, each class in declaration order.
        private static void SetFields(Component c, List<string> values, List<Action> late)
        {
            List<Type> chain = new List<Type>();
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                FieldInfo[] own = t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                Array.Sort(own, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                fields.AddRange(own);
            }
            if (values.Count > fields.Count)
            {
                throw new FormatException(c.GetType().Name + " has " + fields.Count + " public fields, " + values.Count + " values given");
            }
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] == "")
                {
                    continue;
                }
                FieldInfo f = fields[i];
                string value = values[i];
                if (typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(Sprite) && f.FieldType != typeof(AudioClip))
                {
                    late.Add(() => f.SetValue(c, Reference(c.go, value, f.FieldType)));
                }
                else
                {
                    f.SetValue(c, Convert(value, f.FieldType));
                }
            }
        }

        private static object Convert(string v, Type t)
        {
            if (t == typeof(string))
            {
                return v;
            }
            if (t == typeof(int))
            {
                return (int)Float(v);
            }
            if (t == typeof(float))
            {
                return Float(v);
            }
            if (t == typeof(double))
            {
                return double.Parse(v, CultureInfo.InvariantCulture);
            }
            if (t == typeof(long))
            {
                return long.Parse(v, CultureInfo.InvariantCulture);
            }
            if (t == typeof(bool))
            {
                return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, v, true);
            }
            if (t == typeof(Sprite))
            {
                return SpriteOf(v);
            }
            if (t == typeof(AudioClip))
            {
                return Resources.Load<AudioClip>(v);
            }
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                string[] p = v.Split('|');
                Vector3 r = new Vector3(Float(p[0]), p.Length > 1 ? Float(p[1]) : 0f, p.Length > 2 ? Float(p[2]) : 0f);
                return t == typeof(Vector2) ? (object)(Vector2)r : r;
            }
            if (t == typeof(Color) || t == typeof(Color32))
            {
                List<string> p = new List<string>(v.Split('|'));
                Color col = ColourOf(p, 0, Color.white);
                return t == typeof(Color) ? (object)col : (Color32)col;
            }
            if (t.IsArray)
            {
                string[] parts = v.Split('|');
                Array arr = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    arr.SetValue(Convert(parts[i].Trim(), t.GetElementType()), i);
                }
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (string part in v.Split('|'))
                {
                    list.Add(Convert(part.Trim(), t.GetGenericArguments()[0]));
                }
                return list;
            }
            throw new FormatException("can't read a value of type " + t.Name);
        }

        private static object Reference(GameObject go, string path, Type t)
        {
            Transform target = path == "." ? go.tr : go.tr.Find(path);
            if (target == null)
            {
                throw new FormatException("no object at " + path + " below " + go.name);
            }
            if (t == typeof(GameObject))
            {
                return target.gameObject;
            }
            if (t == typeof(Transform))
            {
                return target.gameObject.tr;
            }
            return target.gameObject.GetComponent(t);
        }

        // The game's classes first, then the engine's, then any other loaded assembly.
        private static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            List<Assembly> order = new List<Assembly>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name == "Game")
                {
                    order.Insert(0, a);
                }
                else if (!a.IsDynamic)
                {
                    order.Add(a);
                }
            }
            foreach (Assembly a in order)
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                foreach (Type t in all)
                {
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        types[name] = t;
                        return t;
                    }
                }
            }
            throw new FormatException("unknown component " + name);
        }

        private static Sprite SpriteOf(string name)
        {
            return name == "" ? null : Resources.Load<Sprite>(name);
        }

        private static Color ColourOf(List<string> v, int start, Color fallback)
        {
            if (At(v, start) == "")
            {
                return fallback;
            }
            float a = At(v, start + 3) != "" ? Float(v[start + 3]) : 255f;
            return new Color(Float(v[start]) / 255f, Float(At(v, start + 1)) / 255f, Float(At(v, start + 2)) / 255f, a / 255f);
        }

        private static string At(List<string> v, int i)
        {
            return i < v.Count ? v[i] : "";
        }

        private static float Float(string s)
        {
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static float[] Numbers(string token)
        {
            string[] parts = token.Split(',');
            float[] result = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]))
                {
                    return null;
                }
            }
            return result;
        }
    }
}
