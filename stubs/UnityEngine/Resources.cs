// Stand-in for Unity's engine (UnityEngine): Resources.Load of Unity text prefabs shipped under
// Resources/ beside the build, and Instantiate, which copies a prefab or a scene object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using YamlDotNet.RepresentationModel;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>
        /// Every path is read as a GameObject prefab in this stub. Unity's untyped Resources.Load
        /// instead returns whatever asset sits at the path.
        /// </summary>
        public static Object Load(string _path) => Load<GameObject>(_path);
        public static T Load<T>(string _path) where T : Object
        {
            if (!loaded.TryGetValue(_path, out GameObject root))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", _path + ".prefab");
                loaded[_path] = root = File.Exists(file) ? Prefabs.Read(File.ReadAllText(file)) : null;
            }
            return root == null ? null : root as T ?? root.GetComponent<T>();
        }
    }

    static class Prefabs
    {
        /// <summary>Reads the documents `--- !u!CLASS &amp;FILEID` of a text prefab into objects outside the scene.</summary>
        internal static GameObject Read(string _text)
        {
            var docs = Regex.Split(_text, @"^--- !u!", RegexOptions.Multiline).Skip(1).Select(d =>
            {
                var m = Regex.Match(d, @"^(\d+) &(\d+)[^\n]*\n");
                var yaml = new YamlStream();
                yaml.Load(new StringReader(d.Substring(m.Length)));
                var body = (YamlMappingNode)((YamlMappingNode)yaml.Documents[0].RootNode).Children.First().Value;
                return (cls: int.Parse(m.Groups[1].Value), id: m.Groups[2].Value, body);
            }).ToList();
            var ids = new Dictionary<string, Object>();
            foreach (var (cls, id, body) in docs.Where(d => d.cls == 1))
            {
                var go = new GameObject(text(body, "m_Name"), false) { tag = text(body, "m_TagString") ?? "Untagged" };
                go.active = text(body, "m_IsActive") != "0";
                ids[id] = go;
            }
            var components = new List<(Component, YamlMappingNode)>();
            foreach (var (cls, id, body) in docs.Where(d => d.cls != 1))
            {
                var go = (GameObject)ids[reference(body["m_GameObject"])];
                if (cls == 4 || cls == 224) ids[id] = go.transform;
                else
                {
                    Type type = cls == 223 ? typeof(Canvas) : AppDomain.CurrentDomain.GetAssemblies()
                        .Select(a => a.GetType(text(body, "m_EditorClassIdentifier").Split("::")[1])).First(t => t != null);
                    ids[id] = go.AddComponent(type);
                }
                components.Add(((Component)ids[id], body));
            }
            foreach (var (c, body) in components)
            {
                if (c is Transform t)
                {
                    t.localPosition = (Vector3)value(body, "m_LocalPosition", typeof(Vector3), ids, Vector3.zero);
                    t.localScale = (Vector3)value(body, "m_LocalScale", typeof(Vector3), ids, Vector3.one);
                    if (ids.TryGetValue(reference(body["m_Father"]), out Object father)) t.SetParent((Transform)father, false);
                    continue;
                }
                if (c is Behaviour b) b.isEnabled = text(body, "m_Enabled") != "0";
                foreach (var entry in body.Children)
                {
                    FieldInfo f = Host.Field(c.GetType(), ((YamlScalarNode)entry.Key).Value);
                    if (f != null) f.SetValue(c, convert(entry.Value, f.FieldType, ids));
                }
            }
            return ids.Values.OfType<GameObject>().First(g => g.transform.parent == null);
        }

        static string text(YamlMappingNode _body, string _key) =>
            _body.Children.TryGetValue(new YamlScalarNode(_key), out YamlNode n) ? ((YamlScalarNode)n).Value : null;
        static string reference(YamlNode _node) => ((YamlScalarNode)((YamlMappingNode)_node)["fileID"]).Value;
        static object value(YamlMappingNode _body, string _key, Type _type, Dictionary<string, Object> _ids, object _default) =>
            _body.Children.TryGetValue(new YamlScalarNode(_key), out YamlNode n) ? convert(n, _type, _ids) : _default;

        static object convert(YamlNode _node, Type _type, Dictionary<string, Object> _ids)
        {
            float f(YamlMappingNode m, string k) => float.Parse(((YamlScalarNode)m[k]).Value, CultureInfo.InvariantCulture);
            switch (_node)
            {
                case YamlMappingNode m when m.Children.ContainsKey(new YamlScalarNode("fileID")):
                    return _ids.TryGetValue(reference(m), out Object o) ? (o is GameObject go && _type != typeof(GameObject) ? go.GetComponent<Component>() : o) : null;
                case YamlMappingNode m when _type == typeof(Color): return new Color(f(m, "r"), f(m, "g"), f(m, "b"), f(m, "a"));
                case YamlMappingNode m when _type == typeof(Vector2): return new Vector2(f(m, "x"), f(m, "y"));
                case YamlMappingNode m: return new Vector3(f(m, "x"), f(m, "y"), f(m, "z"));
                case YamlSequenceNode s:
                    Type e = _type.GetElementType();
                    return Host.Typed(s.Children.Select(c => convert(c, e, _ids)).ToArray(), e);
            }
            string v = ((YamlScalarNode)_node).Value;
            if (_type == typeof(string)) return v;
            if (_type == typeof(bool)) return v == "1" || v == "true";
            if (_type.IsEnum) return Enum.ToObject(_type, int.Parse(v));
            return Convert.ChangeType(v, _type, CultureInfo.InvariantCulture);
        }

        /// <summary>Copies an object's hierarchy into the scene; references inside the copy point into the copy.</summary>
        internal static T Instantiate<T>(T _original, Vector3? _position) where T : Object
        {
            GameObject source = _original as GameObject ?? ((Component)(Object)_original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                copyFields(pair.Key, pair.Value, map);
            if (_position.HasValue) copy.transform.position = _position.Value;
            foreach (var go in copy.Hierarchy()) Engine.Register(go);
            Debug.Print("instantiated: " + copy.name);
            foreach (var go in copy.Hierarchy().Where(g => g.activeInHierarchy)) Engine.Activate(go);
            return (T)map[_original];
        }

        static GameObject clone(GameObject _source, Transform _parent, Dictionary<Object, Object> _map)
        {
            var go = new GameObject(_source.name, false) { tag = _source.tag, layer = _source.layer };
            go.active = _source.activeSelf;
            _map[_source] = go;
            _map[_source.transform] = go.transform;
            go.transform.SetParent(_parent, false);
            // Each copied transform takes only the local position and scale of its source, while
            // Unity's Instantiate copies the whole transform, rotation included.
            go.transform.localPosition = _source.transform.localPosition;
            go.transform.localScale = _source.transform.localScale;
            foreach (var c in _source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.enabled;
                go.components.Add(copy);
                _map[c] = copy;
            }
            foreach (var child in _source.transform.children) clone(child.gameObject, go.transform, _map);
            return go;
        }

        static void copyFields(Object _from, Object _to, Dictionary<Object, Object> _map)
        {
            bool engineType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
            for (Type t = _from.GetType(); !engineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !serialized) continue;
                    object v = f.GetValue(_from);
                    // Only engine objects from the copied hierarchy are swapped for their copies.
                    // Other reference values, such as lists or plain arrays, stay shared with the
                    // original, while Unity's serialized copy gives the clone its own.
                    if (v is Object o && _map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is Object[] array) v = mapArray(array, _map);
                    f.SetValue(_to, v);
                }
        }

        static Array mapArray(Object[] _array, Dictionary<Object, Object> _map)
        {
            var copy = (Object[])_array.Clone();
            for (int i = 0; i < copy.Length; i++)
                if (copy[i] != null && _map.TryGetValue(copy[i], out Object mapped)) copy[i] = mapped;
            return copy;
        }
    }
}
