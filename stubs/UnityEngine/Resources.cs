// Stand-in for UnityEngine.Resources and TextAsset. Reads the folder Resources/ next to the running program:
// a TextAsset from a file `path` with any extension (or none), a prefab from the text file `path.prefab`,
// and for any other asset type (art) a blank placeholder named after the path.
//
// Prefab file format: one item a line, nested by indentation; `#` starts a comment line.
//   object NAME [member=value ...]       a GameObject (the first one is the root; deeper-indented ones are its children)
//                                        members: active, layer, localEulerAngles, or a Transform member (localPosition=x,y,z ...)
//   component TYPE [member=value ...]    a component of the object above it; TYPE is the full type name,
//                                        members are fields or properties (any visibility, `a.b` reaches inside a member)
// Values: numbers, true/false, enum names, text without spaces, or comma-separated floats for vectors and colours.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public byte[] bytes => _bytes;
        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance) {
            if (!_cache.TryGetValue((path, systemTypeInstance), out Object o) || !o) {
                o = Find(path, systemTypeInstance);
                if (o) _cache[(path, systemTypeInstance)] = o;
            }
            return o;
        }

        internal static void Reset() { _cache.Clear(); }

        static Object Find(string path, Type type) {
            if (type.IsAssignableFrom(typeof(GameObject))) {
                string prefab = FindFile(path, ext => ext == ".prefab");
                if (prefab != null) return LoadPrefab(prefab);
            }
            if (type.IsAssignableFrom(typeof(TextAsset))) {
                string file = FindFile(path, ext => ext != ".prefab");
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset))
                return null;
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        // the file `path` + any extension, matching names without regard to case as Unity does
        static string FindFile(string path, Func<string, bool> extension) {
            string dir = Root;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++) {
                if (!Directory.Exists(dir)) return null;
                string part = parts[i];
                if (i == parts.Length - 1)
                    return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), part, StringComparison.OrdinalIgnoreCase) && extension(Path.GetExtension(f)))
                        .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return null;
        }

        static GameObject LoadPrefab(string file) {
            var stack = new List<KeyValuePair<int, GameObject>>();
            GameObject root = null;
            foreach (string raw in File.ReadAllLines(file)) {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int indent = raw.Length - raw.TrimStart().Length;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                GameObject owner = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
                if (words[0] == "object") {
                    var go = new GameObject(words[1], true);
                    if (owner != null) {
                        go.transform._parent = owner.transform;
                        owner.transform._children.Add(go.transform);
                    } else if (root == null) root = go;
                    else throw new FormatException(file + ": a prefab has one root object");
                    foreach (string[] kv in Members(words)) {
                        if (kv[0] == "active") go._activeSelf = bool.Parse(kv[1]);
                        else if (kv[0] == "layer") go.layer = int.Parse(kv[1]);
                        else if (kv[0] == "localEulerAngles") go.transform.localRotation = Quaternion.Euler((Vector3)Parse(kv[1], typeof(Vector3)));
                        else SetMember(go.transform, kv[0], kv[1]);
                    }
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                } else if (words[0] == "component" && owner != null) {
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(words[1])).FirstOrDefault(t => t != null)
                        ?? throw new FormatException(file + ": unknown type " + words[1]);
                    Component c = owner.AddRaw(type);
                    foreach (string[] kv in Members(words)) SetMember(c, kv[0], kv[1]);
                } else throw new FormatException(file + ": cannot read '" + line + "'");
            }
            return root;
        }

        static IEnumerable<string[]> Members(string[] words) { return words.Skip(2).Select(w => w.Split(new[] { '=' }, 2)); }

        // sets target.a.b... = value; returns the target (boxed structs come back updated)
        static object SetMember(object target, string path, string value) {
            int dot = path.IndexOf('.');
            string name = dot < 0 ? path : path.Substring(0, dot);
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null) {
                    f.SetValue(target, dot < 0 ? Parse(value, f.FieldType) : SetMember(f.GetValue(target), path.Substring(dot + 1), value));
                    return target;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null) {
                    object v = dot < 0 ? Parse(value, p.PropertyType) : SetMember(p.GetValue(target), path.Substring(dot + 1), value);
                    if (p.CanWrite) p.SetValue(target, v);
                    return target;
                }
            }
            throw new FormatException("prefab: " + target.GetType() + " has no member " + name);
        }

        static object Parse(string s, Type t) {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            object[] floats = s.Split(',').Select(x => (object)float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return Activator.CreateInstance(t, floats);
        }
    }
}
