/*
 * Generic base that keeps one live component per type T in a static field. Lookups use the cached
 * instance first, then search the scene. GetInstance creates a named game object with component Y
 * as a last resort. Lifecycle messages run the base bridge behaviour only for the registered
 * instance, and a second instance removes itself in Awake.
 */
using UnityEngine;

namespace uxLib
{
    public abstract class uxUnityBridgeBehaviourSingleton<T> : uxUnityBridgeBehaviour where T : uxUnityBridgeBehaviourSingleton<T>
    {
        protected static T _instance = null;
        
        protected uxUnityBridgeBehaviourSingleton() : base() { }

        protected static T FindInstance()
        {
            if (uxUnityBridgeBehaviourSingleton<T>._instance == null)
            {
                uxUnityBridgeBehaviourSingleton<T>._instance = FindObjectOfType(typeof(T)) as T;
            }

            return uxUnityBridgeBehaviourSingleton<T>._instance;
        }

        protected static T GetInstance<Y>(string name)
            where Y : T
        {
            if (uxUnityBridgeBehaviourSingleton<T>._instance == null)
            {
                uxUnityBridgeBehaviourSingleton<T>._instance = uxUnityBridgeBehaviourSingleton<T>.FindInstance();
                
                if (uxUnityBridgeBehaviourSingleton<T>._instance == null) 
                {
                    // AddComponent runs the new component's Awake at once, which stores it in
                    // _instance first, so the registration triggered there finds it instead of
                    // creating another.
                    uxUnityBridgeBehaviourSingleton<T>._instance = new GameObject(name).AddComponent<Y>();
                }
            }

            return uxUnityBridgeBehaviourSingleton<T>._instance;
        }

        protected static bool InstanceExists
        {
            get { return uxUnityBridgeBehaviourSingleton<T>.FindInstance() != null; }
        }

        protected override void Awake()
        {
            if (uxUnityBridgeBehaviourSingleton<T>._instance == null || uxUnityBridgeBehaviourSingleton<T>._instance == this)
            {
                uxUnityBridgeBehaviourSingleton<T>._instance = this as T;

                base.Awake();
            }
            else 
            {
                // Destroy removes only this component, not its game object, and the exception then
                // stops the rest of Awake.
                Destroy(this);
                throw new UnityException("You've tryed to make a new instance of singleton object. Use Instance method instead");
            }
        }

        protected override void Start()
        {
            if (uxUnityBridgeBehaviourSingleton<T>._instance == this) 
            {
                base.Start();
            }
        }

        protected override void OnDestroy() 
        {
            if (uxUnityBridgeBehaviourSingleton<T>._instance == this) 
            {
                base.OnDestroy();

                // Cleared after base teardown so that the next Instance access searches the scene
                // or creates the object again.
                uxUnityBridgeBehaviourSingleton<T>._instance = null;
            }
        }

    }
}
