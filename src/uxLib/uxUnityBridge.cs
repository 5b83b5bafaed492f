/*
 * Holds an optional Java object reference and writes a Unity game object name into its
 * gameObjectName field; unlinking writes null. Both calls do nothing while the reference is unset,
 * as it is after construction.
 */
using UnityEngine;

namespace uxLib
{
    public class uxUnityBridge
    {
        protected AndroidJavaObject _ptr = null;

        public uxUnityBridge()
        {
        }

        public bool IsNull
        {
            get { return (_ptr == null);}
        }

        public AndroidJavaObject Ptr
        {
			get {return _ptr;}
			set {_ptr = value;}
        }

        public void LinkUnityBridge(string gameObjectName)
        {
            if (_ptr != null)
            {
                _ptr.Set<string>("gameObjectName", gameObjectName);
            }
        }

        public void UnlinkUnityBridge()
        {
            if (_ptr != null)
            {
                _ptr.Set<string>("gameObjectName", null);
            }
        }
    }
}
