// Stand-in for UnityEngine.Object: Unity's null semantics (a destroyed object equals null and is false),
// Destroy at the end of the frame, DestroyImmediate, Instantiate, FindObjectOfType(s), DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Object
    {
        string _name = "";
        internal bool _destroyed;

        public string name {
            get { return this is Component c && c._gameObject is Object go ? go._name : _name; }
            set { if (this is Component c && c._gameObject is Object go) go._name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) { return o is null || o._destroyed; }

        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { if (obj) Engine.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            if (go.transform.parent != null) {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(SceneManagement.SceneManager._dontDestroyOnLoad);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original) {
            if (original is null || original._destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return go.CloneHierarchy();
            if (original is Component c) {
                GameObject copy = c.gameObject.CloneHierarchy();
                return copy._components[c.gameObject._components.IndexOf(c)];
            }
            // This is a shallow copy, so reference-type fields of the clone share their objects
            // with the original. Unity instead copies serialized fields such as lists into new
            // objects.
            Object clone = (Object)original.MemberwiseClone();
            clone._name = original._name + "(Clone)";
            return clone;
        }
    }
}
