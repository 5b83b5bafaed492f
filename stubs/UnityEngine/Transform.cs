// Stand-in for UnityEngine.Transform: the hierarchy, local and world position, rotation and scale.
// Setting parent keeps the world position, rotation and scale, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's local position, rotation and scale and works out world values by
    /// walking up the parent chain on every read. Reparenting moves the object between the parents'
    /// child lists, takes the new parent's scene, and activates or deactivates the object when its
    /// active-in-hierarchy state changes.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal Transform() { }

        // hierarchy

        public Transform parent {
            get { return _parent; }
            set {
                if (value == _parent) return;
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                bool was = gameObject.activeInHierarchy;
                _parent?._children.Remove(this);
                _parent = value;
                if (value != null) {
                    value._children.Add(this);
                    gameObject.SetScene(value.gameObject._scene);
                }
                position = wp;
                rotation = wr;
                _localScale = value == null ? ws : Divide(ws, value.lossyScale);
                bool now = gameObject.activeInHierarchy;
                if (now && !was) Engine.Activate(gameObject);
                else if (was && !now) Engine.Deactivate(gameObject);
            }
        }
        public int childCount => _children.Count;
        public Transform GetChild(int index) { return _children[index]; }
        // a child by name, or a path of names "a/b"
        public Transform Find(string name) {
            Transform t = this;
            foreach (string part in name.Split('/')) {
                t = t._children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        // local

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        // world

        public Vector3 position {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        /// <summary>
        /// In Unity, lossyScale is a public read-only property, but in this stub it is private.
        /// </summary>
        Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 m = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
                return _parent == null ? m : _parent.localToWorldMatrix * m;
            }
        }

        Vector3 TransformPoint(Vector3 p) {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 local = _parent == null ? p : _parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(_localRotation) * (local - _localPosition), _localScale);
        }

        // moves along the object's own axes (rotation, not scale, as Unity's Space.Self)
        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        static Vector3 Divide(Vector3 a, Vector3 b) {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
