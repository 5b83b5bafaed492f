/*
 * Keeps one persistent camera object as the hub for the whole scene. It is a singleton that is
 * found in the scene or spawned from a prefab, and it owns the action manager, the dialog and
 * notification pools, and the app delegate's lifecycle. Both Awake and the Instance getter funnel
 * into Init, which runs once per object, and Awake destroys any duplicate. Pause and quit events
 * are passed to the app delegate through its IsActive flag. Component getters cache GetComponent
 * results, and coroutine helpers fetch URLs and capture screenshots on this object.
 */
using UnityEngine;
using System.Collections.Generic;
using TouchScript.InputSources;
using UnityStandardAssets.ImageEffects;

namespace Alpha
{
    public class SceneController : MonoBehaviour
    {
        public DialogsPool DialogsPool;
        public readonly NotificationPool NotificationPool = new NotificationPool();

        /// <summary>
        /// Cached singleton; OnDestroy clears it only when the destroyed object is this one.
        /// </summary>
        private static SceneController _instance = null;
        public static SceneController Instance
        {
            get
            {
                // Unity's overloaded bool test treats a destroyed object as null, so a destroyed
                // instance triggers a fresh lookup.
                if (!_instance)
                {
                    _instance = FindObjectOfType<SceneController>();
                    // During shutdown no new camera is spawned, so calls from quit or destroy
                    // handlers get null rather than a new object.
                    if (!_instance && !_isShuttingDown)
                    {
                        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/tk2dCamera"));

                        _instance = go.GetComponent<SceneController>();
                        // If the prefab is active, its Awake already ran Init during Instantiate,
                        // and this check stops Init from running twice.
                        if (!_instance._inited)
                            _instance.Init();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Guards Init, because both Awake and the Instance getter can reach it for the same
        /// object.
        /// </summary>
        private bool _inited = false;
        /// <summary>
        /// Static, so it outlives this instance; OnApplicationQuit sets it and it is never cleared.
        /// </summary>
        private static bool _isShuttingDown = false;
        private Camera _camera;
        private tk2dCamera _tk2dCamera;
        private TouchScript.TouchManager _touchManager;
        private TouchScript.InputSources.MobileInput _mobileInput;
        private TouchScript.InputSources.MouseInput _mouseInput;
        private ActionManager _actionManager;
        private AppDelegateBase _appDelegate;
        private ColorCorrectionCurves _grayscaleEffect;
        private string _currentSceneName;

        public Camera camera
        {
            get
            {
                // During shutdown the lookup is skipped and only the cached value, possibly null,
                // is returned.
                if (_camera == null && !_isShuttingDown)
                    _camera = GetComponent<Camera>();
                return _camera;
            }
        }
        
        public tk2dCamera tk2dCamera
        {
            get
            {
                if (_tk2dCamera == null && !_isShuttingDown)
                    _tk2dCamera = GetComponent<tk2dCamera>();
                return _tk2dCamera;
            }
        }
        
        public TouchScript.TouchManager TouchManager
        {
            get
            {
                if (_touchManager == null && !_isShuttingDown)
                    _touchManager = GetComponent<TouchScript.TouchManager>();
                return _touchManager;
            }
        }

        public TouchScript.InputSources.MobileInput MobileInput
        {
            get
            {
                if (_mobileInput == null && !_isShuttingDown)
                    _mobileInput = GetComponent<TouchScript.InputSources.MobileInput>();
                return _mobileInput;
            }
        }

        public TouchScript.InputSources.MouseInput MouseInput
        {
            get
            {
                if (_mouseInput == null && !_isShuttingDown)
                    _mouseInput = GetComponent<TouchScript.InputSources.MouseInput>();
                return _mouseInput;
            }
        }
        
        public ActionManager ActionManager
        {
            get
            {
                // A plain object rather than a component, created on first use; Update advances it
                // once per frame.
                if (_actionManager == null)
                    _actionManager = new ActionManager();
                return _actionManager;
            }
        }

        public UnityStandardAssets.ImageEffects.ColorCorrectionCurves GrayscaleEffect
        {
            get
            {
                if (_grayscaleEffect == null)
                    _grayscaleEffect = GetComponent<ColorCorrectionCurves>();
                return _grayscaleEffect;
            }
        }
        
        /// <summary>
        /// The first object to wake claims the singleton, and any later one destroys its whole game
        /// object. If the Instance getter found this object through FindObjectOfType before its
        /// Awake ran, Init still runs here.
        /// </summary>
        void Awake()
		{
            if (!_instance)
            {
                _instance = this;
                _instance.Init();
            }
            else if (this != _instance)
            {
                DestroyImmediate(this.gameObject);
            }
            else if (!_inited)
            {
                _instance.Init();
            }
		}
        
        void OnDestroy()
        {
            if (this == _instance)
                _instance = null;
        }

		void OnApplicationQuit()
		{
            // Set before anything else, so getters called during the quit sequence do not spawn a
            // replacement.
            _isShuttingDown = true;
            
            // Delivers the resign-active hook before quit; if the app was already inactive,
            // nothing is sent twice.
            OnApplicationPause(true);
            _appDelegate.ApplicationQuit();
        }

		/// <summary>
		/// IsActive makes each transition fire once: a repeated pause or resume with the same value
		/// does nothing.
		/// </summary>
		void OnApplicationPause(bool pause) 
		{
            if (pause && _appDelegate.IsActive)
            {
    			_appDelegate.ApplicationResignActive();
                _appDelegate.IsActive = false;
            }
            if (!pause && !_appDelegate.IsActive)
            {
                _appDelegate.ApplicationBecomeActive();
                _appDelegate.IsActive = true;
            }
		}
        
        private void Init()
        {
            // Marked first, so re-entrant calls through Instance during the delegate hooks skip
            // Init.
            _inited = true;

            // Keeps the camera, its input components and the pools alive across scene loads.
            DontDestroyOnLoad(this.gameObject);

			if (Application.isPlaying)
            {
				_appDelegate = this.gameObject.GetComponent<AppDelegateBase>();
			}
			
            _appDelegate.ApplicationInit();
			_appDelegate.ApplicationBecomeActive();
		
			// A new DialogsPool is created on each Init, after the delegate's init and activation
			// hooks have run.
			DialogsPool = new DialogsPool();
		}
		
		void Update()
		{
            ActionManager.Update(Time.deltaTime);
		}

        public Vector2 CameraResolution()
        {
            return new Vector2(tk2dCamera.nativeResolutionWidth, tk2dCamera.nativeResolutionHeight);
        }

        public Vector2 CameraViewSize()
        {
            return new Vector2(tk2dCamera.ScreenExtents.width, tk2dCamera.ScreenExtents.height);
        }

        /// <summary>
        /// Half of the view size, measured from the origin and not offset by the extents' position;
        /// a 1024x768 view gives (512, 384).
        /// </summary>
        public Vector2 CameraViewCenter()
        {
            Vector2 center = CameraViewSize();
            center.x /= 2;
            center.y /= 2;
            return center;
        }

        /// <summary>
        /// Read by RuntimeTools.MetersToPoints to convert meters to points.
        /// </summary>
        public float PixelsPerMeter { get { return tk2dCamera.CameraSettings.orthographicPixelsPerMeter; } }
        
        public string CurrentSceneName { get { return _currentSceneName; } set { _currentSceneName = value; } }

        public static bool IsShuttingDown { get { return _isShuttingDown; } }

        public delegate void ForEachRootGameObjectDelegate(GameObject go);
        /// <summary>
        /// Calls proc on each root object that has no parent and is not this camera, is not hidden
        /// in the hierarchy, is not in exlusions (null means none), and whose name is not in the
        /// fixed name list. FindObjectsOfType returns active objects only, so inactive roots are
        /// skipped.
        /// </summary>
        public void ForEachRootGameObject(ICollection<GameObject> exlusions, ForEachRootGameObjectDelegate proc)
        {
            string[] exlusionNames = new string[] 
            {
                "UnityFacebookSDKPlugin",
            };

            Transform[] ts = GameObject.FindObjectsOfType<Transform>();
            foreach (Transform t in ts)
            {
                if (t != null && t.parent == null && t != this.transform && (t.gameObject.hideFlags & HideFlags.HideInHierarchy) == 0)
                {
                    if (exlusions == null || !exlusions.Contains(t.gameObject))
                    {
                        if (System.Array.FindIndex<string>(exlusionNames, (s) => { return s == t.gameObject.name; }) < 0)
                            proc(t.gameObject);
                    }
                }
            }
        }

        public void DestroyAllObjects(ICollection<GameObject> exlusions)
        {
            // This object is never visited, so the camera and its pools survive the purge.
            ForEachRootGameObject(exlusions, DestroyImmediate);
        }

        public void BroadcastMessageInScene(string methodName)
        {
            // DontRequireReceiver keeps objects that lack the method from logging errors.
            ForEachRootGameObject(null, (go) => go.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver));
        }

        public bool TouchEnabled
        {
            get 
            {
                // Reports true if either input source is enabled; the setter applies the value to
                // every source that is present.
                bool value = false;
                if (MobileInput != null)
                    value |= MobileInput.enabled;
                if (MouseInput != null)
                    value |= MouseInput.enabled;
                return value;
            }

            set
            {
                if (MobileInput != null)
                    MobileInput.enabled = value;
                if (MouseInput != null)
                    MouseInput.enabled = value;
            }
        }

        public void HttpRequest(string url, System.Action<WWW> callback)
        {
            StartCoroutine(_HttpRequest(url, callback));
        }

        System.Collections.IEnumerator _HttpRequest(string url, System.Action<WWW> callback)
        {
            WWW req = new WWW(url);
            yield return req;
            // The callback runs once the request completes, whether or not it failed; the WWW
            // object is not disposed here.
            callback(req);
        }

        public void TakeScreenshot(ViewType vt, Rect rect, System.Action<Texture2D> callback)
        {
            if (callback == null)
                return;

            switch (vt)
            {
                case ViewType.Screen:
                    break;
                case ViewType.World:
                    // For world rects, the far corner is converted first, while rect.position
                    // still holds the world origin. The origin is converted next, and size becomes
                    // the difference between the two screen points. Converting the position first
                    // would break the corner calculation.
                    rect.size = camera.WorldToScreenPoint(rect.size + rect.position);
                    rect.position = camera.WorldToScreenPoint(rect.position);
                    rect.size -= rect.position;
                    break;
                default:
                    Debug.LogError(vt + "is not supported");
                    return;
            }
            StartCoroutine(TakeScreenshotCoroutine(rect, callback));
        }

        public void TakeScreenshot(System.Action<Texture2D> callback)
        {
            if (callback == null)
                return;
            
            StartCoroutine(TakeScreenshotCoroutine(new Rect(0,0,Screen.width, Screen.height), callback));
        }

        System.Collections.IEnumerator TakeScreenshotCoroutine(Rect rect, System.Action<Texture2D> callback)
        {
            // ReadPixels must wait until the frame has finished rendering, otherwise it captures
            // an incomplete buffer.
            yield return new WaitForEndOfFrame();
        
            // Width and height are truncated to whole pixels; the caller owns the returned
            // texture.
            Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            tex.ReadPixels(rect, 0, 0);
            tex.Apply();
        
            callback(tex);
        }
    }
}
