// Stand-in for Unity's engine (UnityEngine): objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, pendingDestroy;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object _obj) => Engine.Destroy(_obj);
        public static void DontDestroyOnLoad(Object _obj)
        {
            GameObject go = _obj as GameObject ?? (_obj as Component)?.gameObject;
            // Marks the root of the whole tree as kept, so passing a child keeps its root too,
            // whereas Unity keeps only root objects and warns for any other. An Object that is
            // neither a GameObject nor a Component leaves go null, and this line then throws.
            go.transform.root.gameObject.kept = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.Where(o => o.activeInHierarchy && !o.destroyed))
            {
                if (go is T t) found.Add(t);
                found.AddRange(go.components.OfType<T>());
            }
            return found.ToArray();
        }
        public static T Instantiate<T>(T _original) where T : Object => Prefabs.Instantiate(_original, null);
        /// <summary>
        /// _rotation is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object => Prefabs.Instantiate(_original, _position);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, inWorld;
        internal bool active = true;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string _name) : this(_name, true) { }
        internal GameObject(string _name, bool _inWorld)
        {
            name = _name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (_inWorld) Engine.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool _value)
        {
            if (active == _value) return;
            var before = Hierarchy().Where(g => g.activeInHierarchy).ToList();
            active = _value;
            if (inWorld) Debug.Print((_value ? "shown: " : "hidden: ") + name);
            if (_value) foreach (var g in Hierarchy().Where(g => g.activeInHierarchy)) Engine.Activate(g);
            else foreach (var g in before) Engine.Deactivate(g);
        }
        internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Hierarchy()));

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type _type)
        {
            var c = (Component)Activator.CreateInstance(_type, true);
            c.gameObject = this;
            components.Add(c);
            if (inWorld && activeInHierarchy && !Engine.loading) Engine.Wake(c);
            return c;
        }
        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        /// <summary>
        /// Searches inactive children too, unlike Unity's default, which returns a component only
        /// from an active GameObject.
        /// </summary>
        public T GetComponentInChildren<T>() => Hierarchy().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        public bool CompareTag(string _tag) => tag == _tag;
        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string _tag) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && !g.destroyed && g.tag == _tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string _tag) => gameObject.CompareTag(_tag);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        internal bool awoken, started;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine) => Engine.StartCoroutine(this, _routine);
        public void StopCoroutine(Coroutine _routine) { if (_routine != null) _routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true; }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position
        {
            // Adds the parent's position to the local one and ignores the parent's localScale,
            // whereas Unity scales and rotates the local offset. A parent at (1,0,0) with scale 2
            // and a local (1,0,0) gives (2,0,0) here but (3,0,0) in Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int _index) => children[_index];
        public void SetParent(Transform _parent, bool _worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = _parent;
            _parent?.children.Add(this);
            if (_worldPositionStays) position = world;
        }
    }
}
