// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), hierarchy queries,
// Find, BroadcastMessage by method name, and the deep copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _isAsset;
        internal bool _activeSelf = true;
        internal bool _destroying;
        internal SceneData _scene;
        readonly Transform _transform;

        public GameObject(string name) : this(name, false) { }
        // an asset (prefab) object lives in no scene and never wakes up
        internal GameObject(string name, bool asset) {
            this.name = name;
            _isAsset = asset;
            _transform = new Transform { _gameObject = this };
            _components.Add(_transform);
            if (!asset) {
                _scene = SceneManager.TargetScene;
                Engine.Register(this);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public int layer { get; set; }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy {
            get {
                Transform p = _transform._parent;
                return _activeSelf && !_destroyed && (p == null ? !_isAsset : p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value) {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (now && !was) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        internal void SetScene(SceneData s) {
            _scene = s;
            foreach (Transform c in _transform._children) c.gameObject.SetScene(s);
        }

        // components

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = AddRaw(type);
            if (c is MonoBehaviour b && activeInHierarchy) Engine.Awaken(b);
            return c;
        }
        internal Component AddRaw(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour b) Engine.Register(b);
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in _components) if (c is T t && !c._destroyed) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed).OfType<T>().ToArray(); }

        // this object and its descendants, active ones only
        IEnumerable<GameObject> SelfAndDescendants() {
            if (!activeInHierarchy) yield break;
            yield return this;
            foreach (Transform c in _transform._children.ToArray())
                foreach (GameObject g in c.gameObject.SelfAndDescendants()) yield return g;
        }
        public T GetComponentInChildren<T>() {
            foreach (GameObject g in SelfAndDescendants()) {
                T t = g.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() {
            return SelfAndDescendants().SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        /// <summary>
        /// This walk returns components on inactive objects too, including this object itself.
        /// Unity's GetComponentInParent with its default includeInactive of false only returns
        /// components found on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = _transform; t != null; t = t._parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // messages

        // calls the method of that name on every script of this object and its active children
        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            bool any = false;
            foreach (GameObject g in SelfAndDescendants().ToArray())
                foreach (MonoBehaviour b in g._components.OfType<MonoBehaviour>().ToArray()) {
                    MethodInfo m = b._destroyed ? null : Engine.FindMessage(b.GetType(), methodName, null);
                    if (m == null) continue;
                    any = true;
                    Engine.Invoke(m, b, m.GetParameters().Length == 0 ? null : new object[1]);
                }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // finding

        public static GameObject Find(string name) {
            if (name.Contains('/')) {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.ActiveObjects())
                    if (root._transform._parent == null && root.name == parts[0]) {
                        if (parts.Length == 1) return root;
                        Transform t = root._transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
        }

        // Instantiate: copy the hierarchy and its components, then wake it up.
        internal GameObject CloneHierarchy() {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(this, null, map);
            copy.name = name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name) { layer = src.layer, hideFlags = src.hideFlags };
            go._activeSelf = src._activeSelf;
            Transform t = go._transform, st = src._transform;
            t._parent = parent;
            if (parent != null) parent._children.Add(t);
            t._localPosition = st._localPosition;
            t._localRotation = st._localRotation;
            t._localScale = st._localScale;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src._components)
                if (!(c is Transform) && !c._destroyed) map[c] = go.AddRaw(c.GetType());
            foreach (Transform child in st._children) CloneTree(child.gameObject, t, map);
            return go;
        }

        // Unity's serialization: a stand-in's own state all over, a script's public fields.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
                bool stub = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // A script's non-public fields are never copied here, even when marked
                    // [SerializeField]. Unity serializes such fields and copies them into the
                    // instance, so a clone here keeps the defaults its constructor and field
                    // initializers give.
                    if (!stub && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
        }

        static object Remap(object v, Dictionary<Object, Object> map) {
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            if (v is Array a) {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) copy.Add(Remap(e, map));
                return copy;
            }
            // Any other object, such as an instance of a plain serializable class or a dictionary,
            // is given to the copy as the same reference, so the original and the clone share and
            // mutate it together. Unity deep-copies serializable class fields on Instantiate and
            // leaves fields of types it cannot serialize at their defaults.
            return v;
        }
    }
}
