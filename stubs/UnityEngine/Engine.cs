// Stand-in only (no such class in Unity): the frame loop that the host and the tests drive (one Step a frame).
// Engine.Step runs one frame: time, pending scene loads, Start, Update, coroutines, LateUpdate,
// end-of-frame coroutines, then the frame's destructions. It also keeps the registry of live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroys = new List<Object>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> _methods = new Dictionary<(Type, string), List<MethodInfo>>();

        /// <summary>Exceptions thrown by scripts called from the engine (logged and swallowed, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised by Application.Quit; the host ends on it.</summary>
        public static event Action QuitRequested;

        // --- the frame

        public static void Step(float dt) {
            Time.Advance(dt);
            Input.NextFrame();
            SceneManager.ProcessLoads();
            RunStarts();
            // This stub never sends FixedUpdate or OnGUI, unlike Unity, which calls FixedUpdate on
            // its fixed timestep and OnGUI during its GUI pass every frame. Only Update,
            // coroutines and LateUpdate run between the start queue and the end of the frame, so a
            // script whose work sits in FixedUpdate or OnGUI does nothing here.
            for (int i = 0; i < _behaviours.Count; i++)
                if (Updating(_behaviours[i])) Message(_behaviours[i], "Update");
            for (int i = 0; i < _coroutines.Count; i++) {
                Coroutine c = _coroutines[i];
                if (!c._done && c._frame < Time.frameCount && !(c._wait is WaitForEndOfFrame)) Advance(c);
            }
            for (int i = 0; i < _behaviours.Count; i++)
                if (Updating(_behaviours[i])) Message(_behaviours[i], "LateUpdate");
            for (int i = 0; i < _coroutines.Count; i++) {
                Coroutine c = _coroutines[i];
                if (!c._done && c._wait is WaitForEndOfFrame) { c._wait = null; Advance(c); }
            }
            // Destructions take effect here only after the end-of-frame coroutines have run, so
            // those coroutines still see objects destroyed this frame as alive. In Unity,
            // destruction is done after the Update loop and before rendering, and
            // WaitForEndOfFrame resumes after rendering, so there those objects are already gone.
            ProcessDestroys();
            _objects.RemoveAll(o => o._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
            _coroutines.RemoveAll(c => c._done);
        }

        /// <summary>Forgets every object, scene, coroutine and the time (scene builders stay registered).</summary>
        public static void Reset() {
            foreach (GameObject go in _objects) {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            _objects.Clear();
            _behaviours.Clear();
            _startQueue.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
        }

        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); }

        static void Broadcast(string message, object value) {
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (!b._destroyed && b._awoken && b._gameObject.activeInHierarchy) {
                    MethodInfo m = FindMessage(b.GetType(), message, value);
                    if (m != null) Invoke(m, b, m.GetParameters().Length == 0 ? null : new[] { value });
                }
        }

        internal static void RequestQuit() { QuitRequested?.Invoke(); }

        // --- registry

        internal static void Register(GameObject go) { _objects.Add(go); }
        internal static void Register(MonoBehaviour b) { _behaviours.Add(b); }
        internal static IEnumerable<GameObject> AllObjects() { return _objects.Where(o => !o._destroyed); }
        internal static IEnumerable<GameObject> ActiveObjects() { return _objects.Where(o => !o._destroyed && o.activeInHierarchy); }

        internal static IEnumerable<Object> FindObjects(Type type) {
            foreach (GameObject go in ActiveObjects().ToArray()) {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // --- lifecycle

        static bool Updating(MonoBehaviour b) { return !b._destroyed && b._started && b._enabled && b._gameObject.activeInHierarchy; }

        // a component of an active object: Awake once, then OnEnable if enabled
        internal static void Awaken(MonoBehaviour b) {
            if (b._destroyed) return;
            if (!b._awoken) {
                b._awoken = true;
                Message(b, "Awake");
            }
            if (b._enabled && !b._onEnabled && !b._destroyed && b._gameObject.activeInHierarchy) {
                b._onEnabled = true;
                Message(b, "OnEnable");
                if (!b._started && !b._startQueued) {
                    b._startQueued = true;
                    _startQueue.Add(b);
                }
            }
        }

        // the object just became active in the hierarchy
        internal static void Activate(GameObject go) {
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour b && go.activeInHierarchy) Awaken(b);
            foreach (Transform t in go.transform._children.ToArray())
                if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
        }

        // the object just became inactive in the hierarchy: OnDisable, and its coroutines end
        internal static void Deactivate(GameObject go) {
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour b) {
                    Disable(b);
                    StopCoroutines(x => x._owner == b);
                }
            foreach (Transform t in go.transform._children.ToArray())
                if (t.gameObject._activeSelf) Deactivate(t.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour b) {
            if (b._destroyed || !b._awoken || !b._gameObject.activeInHierarchy) return;
            if (b._enabled) Awaken(b);
            else Disable(b);
        }

        // OnDisable, once after each OnEnable
        static void Disable(MonoBehaviour b) {
            if (!b._onEnabled) return;
            b._onEnabled = false;
            Message(b, "OnDisable");
        }

        static void RunStarts() {
            while (_startQueue.Count > 0) {
                MonoBehaviour[] batch = _startQueue.ToArray();
                _startQueue.Clear();
                foreach (MonoBehaviour b in batch) {
                    b._startQueued = false;
                    if (b._destroyed || b._started || !b._enabled || !b._gameObject.activeInHierarchy) continue;
                    b._started = true;
                    if (Message(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
        }

        // --- destruction

        internal static void ScheduleDestroy(Object o) { _destroys.Add(o); }

        // Destroy takes effect at the end of the frame (and what OnDestroy destroys, too)
        static void ProcessDestroys() {
            while (_destroys.Count > 0) {
                Object[] due = _destroys.ToArray();
                _destroys.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o) {
            if (!o) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) DestroyComponent(c);
            else o._destroyed = true;
        }

        static void DestroyGameObject(GameObject go) {
            if (go._destroying) return;
            List<GameObject> tree = Tree(go);
            foreach (GameObject g in tree) g._destroying = true;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (GameObject g in tree)
                foreach (Component c in g._components.ToArray())
                    if (c is MonoBehaviour b && b._awoken) Message(b, "OnDestroy");
            go.transform._parent?._children.Remove(go.transform);
            foreach (GameObject g in tree) {
                g._destroyed = true;
                foreach (Component c in g._components) c._destroyed = true;
            }
            StopCoroutines(c => c._owner._destroyed);
        }

        static List<GameObject> Tree(GameObject go) {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform t in list[i].transform._children) list.Add(t.gameObject);
            return list;
        }

        static void DestroyComponent(Component c) {
            if (c is MonoBehaviour b) {
                Disable(b);
                if (b._awoken) Message(b, "OnDestroy");
                StopCoroutines(x => x._owner == b);
            }
            c._gameObject._components.Remove(c);
            c._destroyed = true;
        }

        // --- messages by reflection

        // the method `name` of a script type (private ones of base scripts too), taking nothing or `value`
        internal static MethodInfo FindMessage(Type type, string name, object value) {
            if (!_methods.TryGetValue((type, name), out List<MethodInfo> list)) {
                list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
                _methods[(type, name)] = list;
            }
            foreach (MethodInfo m in list) {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) return m;
                if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) return m;
            }
            return null;
        }

        static object Message(MonoBehaviour b, string name) {
            MethodInfo m = FindMessage(b.GetType(), name, null);
            return m == null ? null : Invoke(m, b, m.GetParameters().Length == 0 ? null : new object[1]);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args) {
            try {
                return m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static void LogException(Exception e) {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // --- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) return null;
            if (!owner._gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine };
            c._stack.Add(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which) {
            foreach (Coroutine c in _coroutines) if (which(c)) c._done = true;
        }

        // runs the coroutine until it yields something not yet over
        static void Advance(Coroutine c) {
            c._frame = Time.frameCount;
            if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy) {
                c._done = true;
                return;
            }
            while (!c._done) {
                if (!Ready(c)) return;
                c._wait = null;
                IEnumerator top = c._stack[c._stack.Count - 1];
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    LogException(e);
                    c._done = true;
                    return;
                }
                if (c._done) return;
                if (!more) {
                    c._stack.RemoveAt(c._stack.Count - 1);
                    if (c._stack.Count == 0) c._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) {
                    c._stack.Add(nested);
                    continue;
                }
                if (y is WaitForSeconds w) c._until = Time.time + w._seconds;
                c._wait = y;
                return;
            }
        }

        static bool Ready(Coroutine c) {
            switch (c._wait) {
                case WaitForSeconds _: return Time.time >= c._until;
                case WaitForEndOfFrame _: return false;
                case Coroutine other: return other._done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
    }
}
