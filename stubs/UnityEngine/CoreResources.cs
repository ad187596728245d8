// Stand-in for the Unity engine's Resources: prefabs are read from text files `Resources/<path>.prefab`
// (one node a line, two spaces of indent a level: `Name [inactive]: Component {json} Component ...`),
// text files give TextAssets, and art (sprites, textures, audio, materials) is a blank asset named after
// its path. A field value "/A/B" points at a node of the same prefab ("/" is its root), "res:<path>" at
// another Resources path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { s_cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out var cached)) return cached;
            var asset = LoadUncached(path, type);
            if (asset != null) s_cache[key] = asset;
            return asset;
        }

        static Object LoadUncached(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".prefab") && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                if (type == typeof(GameObject)) return PrefabReader.Read(file + ".prefab", path);
                var go = Load<GameObject>(path);
                return type.IsInstanceOfType(go) ? go : go.GetComponent(type);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var text = s_textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) return new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
                return null;
            }
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".asset")) return null;
                var so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                PrefabReader.Apply(so, JObject.Parse(File.ReadAllText(file + ".asset")), null);
                return so;
            }
            // A missing art asset still comes back here as a new blank object named after the
            // path, unlike Unity, which returns null for a path with no asset.
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            if (!type.IsAssignableFrom(typeof(GameObject)) && !typeof(Component).IsAssignableFrom(type))
            {
                // Art files are blank placeholders: each gives a blank asset named after the file.
                return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                    .Select(f => Load(f.Substring(0, f.Length - Path.GetExtension(f).Length), type))
                    .Where(o => o != null).ToArray();
            }
            return Directory.GetFiles(dir, "*.prefab", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(f => Load(f.Substring(0, f.Length - ".prefab".Length), type))
                .Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously within this call, unlike Unity, which loads it in
            // the background over later frames.
            return new ResourceRequest { m_asset = Load(path, type) };
        }

        /// <summary>
        /// Nothing is unloaded here, and every loaded asset stays in the cache, unlike Unity, which
        /// frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    static class PrefabReader
    {
        class Node
        {
            public GameObject go;
            public List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
        }

        static Dictionary<string, Type> s_types;

        internal static GameObject Read(string file, string path)
        {
            var nodes = new List<Node>();
            var stack = new List<GameObject>();
            bool building = Engine.BuildingAsset;
            Engine.BuildingAsset = true;
            try
            {
                int lineNo = 0;
                foreach (var raw in File.ReadAllLines(file))
                {
                    lineNo++;
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                    int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                    if (depth > stack.Count || (depth == 0 && stack.Count > 0)) throw new FormatException(file + ":" + lineNo + ": bad indent");
                    var node = ParseLine(raw.Trim(), file + ":" + lineNo);
                    if (depth > 0)
                    {
                        var parent = stack[depth - 1].transform;
                        if (parent is RectTransform) node.go.BecomeRect();
                        node.go.transform.m_parent = parent;
                        parent.m_children.Add(node.go.transform);
                    }
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(node.go);
                    nodes.Add(node);
                }
                if (nodes.Count == 0) throw new FormatException(file + ": empty prefab");
                var root = nodes[0].go;
                root.name = Path.GetFileName(path);
                foreach (var n in nodes)
                {
                    foreach (var f in n.fields) Apply(f.Key, f.Value, root);
                }
                return root;
            }
            finally
            {
                Engine.BuildingAsset = building;
            }
        }

        static Node ParseLine(string line, string where)
        {
            int colon = line.IndexOf(':');
            string head = colon < 0 ? line : line.Substring(0, colon);
            string rest = colon < 0 ? "" : line.Substring(colon + 1);
            bool inactive = head.EndsWith("[inactive]");
            if (inactive) head = head.Substring(0, head.Length - "[inactive]".Length);
            var node = new Node { go = new GameObject(head.Trim()) };
            node.go.m_activeSelf = !inactive;
            int i = 0;
            while (i < rest.Length)
            {
                if (char.IsWhiteSpace(rest[i]) || rest[i] == ',') { i++; continue; }
                int start = i;
                while (i < rest.Length && (char.IsLetterOrDigit(rest[i]) || rest[i] == '_' || rest[i] == '.')) i++;
                if (i == start) throw new FormatException(where + ": expected a component name at '" + rest.Substring(start) + "'");
                var type = FindType(rest.Substring(start, i - start), where);
                while (i < rest.Length && rest[i] == ' ') i++;
                JObject json = null;
                if (i < rest.Length && rest[i] == '{')
                {
                    int end = MatchBrace(rest, i);
                    json = JObject.Parse(rest.Substring(i, end - i + 1));
                    i = end + 1;
                }
                Component c;
                if (type == typeof(RectTransform)) c = node.go.BecomeRect();
                else if (type == typeof(Transform)) c = node.go.transform;
                else
                {
                    if (IsUi(type)) node.go.BecomeRect();
                    c = node.go.AddComponent(type);
                }
                if (json != null) node.fields.Add(new KeyValuePair<Component, JObject>(c, json));
            }
            return node;
        }

        static bool IsUi(Type t)
        {
            return (t.Namespace ?? "").StartsWith("UnityEngine.UI") || t.Name == "Canvas" || t.Name == "CanvasGroup";
        }

        static int MatchBrace(string s, int start)
        {
            int depth = 0;
            bool inString = false;
            for (int i = start; i < s.Length; i++)
            {
                char ch = s[i];
                if (inString)
                {
                    if (ch == '\\') i++;
                    else if (ch == '"') inString = false;
                }
                else if (ch == '"') inString = true;
                else if (ch == '{') depth++;
                else if (ch == '}' && --depth == 0) return i;
            }
            throw new FormatException("unclosed { in " + s);
        }

        static Type FindType(string name, string where)
        {
            if (s_types == null)
            {
                s_types = new Dictionary<string, Type>();
                foreach (var t in typeof(PrefabReader).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    s_types[t.FullName] = t;
                    if (!s_types.ContainsKey(t.Name) || t.Namespace == "UnityEngine") s_types[t.Name] = t;
                }
            }
            if (s_types.TryGetValue(name, out var type)) return type;
            throw new FormatException(where + ": no component type " + name);
        }

        internal static void Apply(object target, JObject json, GameObject root)
        {
            foreach (var prop in json.Properties())
            {
                var member = FindMember(target.GetType(), prop.Name);
                if (member is FieldInfo f) f.SetValue(target, Convert(prop.Value, f.FieldType, root));
                else if (member is PropertyInfo p) p.SetValue(target, Convert(prop.Value, p.PropertyType, root));
                else throw new FormatException(target.GetType().Name + " has no field " + prop.Name);
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null) return f;
                var p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static object Convert(JToken token, Type type, GameObject root)
        {
            if (token.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)token, type, root);
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : token.ToObject(type);
            if (token is JArray array)
            {
                if (type.IsArray)
                {
                    var result = Array.CreateInstance(type.GetElementType(), array.Count);
                    for (int i = 0; i < array.Count; i++) result.SetValue(Convert(array[i], type.GetElementType(), root), i);
                    return result;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(type);
                    foreach (var item in array) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                    return list;
                }
                var floats = array.Select(v => (object)(float)v).ToArray();
                var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == floats.Length && c.GetParameters().All(p => p.ParameterType == typeof(float)));
                if (ctor != null) return ctor.Invoke(floats);
            }
            if (token is JObject obj && !type.IsPrimitive && type != typeof(string))
            {
                var instance = Activator.CreateInstance(type, true);
                Apply(instance, obj, root);
                return instance;
            }
            return token.ToObject(type);
        }

        static object Reference(string value, Type type, GameObject root)
        {
            GameObject go = null;
            if (value.StartsWith("/"))
            {
                go = value == "/" ? root : root.transform.Find(value.Substring(1))?.gameObject;
                if (go == null) throw new FormatException("no node " + value + " in prefab " + root.name);
            }
            else if (value.StartsWith("res:"))
            {
                var asset = Resources.Load(value.Substring(4), typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
                go = asset as GameObject;
                if (go == null) return asset;
            }
            else
            {
                return Resources.Load(value, type);
            }
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            return go.GetComponent(type);
        }
    }
}
