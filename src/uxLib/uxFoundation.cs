/*
 * Singleton MonoBehaviour that serves as the parent and one-time starter for bridge behaviours.
 * Instance picks the Android or the fallback subclass by platform, and it finds or creates the
 * scene object. Each bridge behaviour registers from its Awake, which reparents it under that
 * object and triggers StartSdk. StartSdk runs the platform start hook only once; unregistering
 * detaches the behaviour again.
 */
using UnityEngine;

namespace uxLib
{
    /// <summary>
    /// uxFoundation singleton class
    /// </summary>
    public abstract class uxFoundation : uxUnityBridgeBehaviourSingleton<uxFoundation>
    {
        private const string bridgeName = "uxFoundation";

        protected abstract void StartSdkImpl();

        public static uxFoundation Instance
        {
            get { return Application.platform == RuntimePlatform.Android ? GetInstance<uxFoundation_Android>(bridgeName) : GetInstance<uxFoundation_NA>(bridgeName); }
        }

        public static void RegisterUnityBridgeBehaviour(MonoBehaviour bridgeBehaviour)
        {
            if (bridgeBehaviour == null)
            {
                return;
            }

            // The foundation also registers itself from its own Awake; it is not parented under
            // itself, but it still starts the SDK.
            if (!(bridgeBehaviour is uxFoundation))
            {
                bridgeBehaviour.transform.parent = Instance.transform;
            }

            Instance.StartSdk();
        }

        public static void UnregisterUnityBridgeBehaviour(MonoBehaviour bridgeBehaviour)
        {
            if (bridgeBehaviour == null)
            {
                return;
            }

            // InstanceExists only looks up an existing object, so unregistering during teardown
            // never creates a new foundation.
            if (InstanceExists && bridgeBehaviour.transform.parent == Instance.transform)
            {
                bridgeBehaviour.transform.parent = null;
            }
        }

        protected uxFoundation() { }

        private bool _started = false;
        public bool IsStarted
        {
            get { return _started; }
        }
        
        public void StartSdk()
        {
            if (_started)
            {
                return;
            }

            StartSdkImpl();

            // The flag is set after the hook returns, so if StartSdkImpl throws, the next call
            // retries it.
            _started = true;
        }

        public virtual string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
        }
    }

    internal class uxFoundation_NA : uxFoundation
    {
        public uxFoundation_NA() : base()
        { }

        protected override void CreateNativeInstance()
        {
        }

        protected override void DestroyNativeInstance()
        {
        }

        protected override void StartSdkImpl()
        {
        }
    }
}
