// Stand-in for UnityEngine.SceneManagement. There are no scene files: the host registers a builder per
// scene name (stand-in-only SceneManager.RegisterScene); a load runs it at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal string name;
    }

    public struct Scene
    {
        internal readonly SceneData _data;
        internal Scene(SceneData data) { _data = data; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly List<(AsyncOperation op, string name, LoadSceneMode mode)> _pending = new List<(AsyncOperation, string, LoadSceneMode)>();
        internal static readonly List<SceneData> _loaded = new List<SceneData>();
        internal static readonly SceneData _dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad" };
        static SceneData _active, _building;

        static SceneManager() { Reset(); }

        /// <summary>Stand-in only: the code that builds the scene `name` (creates its objects).</summary>
        public static void RegisterScene(string name, Action build) { _builders[name] = build; }

        // new objects go to the scene being built, else to the active one
        internal static SceneData TargetScene => _building ?? _active;

        public static Scene GetSceneAt(int index) { return new Scene(_loaded[index]); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
            if (!_builders.ContainsKey(sceneName)) {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add((op, sceneName, mode));
            return op;
        }

        // the source scene's objects move to the destination, and the source goes
        public static void MergeScenes(Scene sourceScene, Scene destinationScene) {
            foreach (GameObject g in Engine.AllObjects())
                if (g._scene == sourceScene._data) g._scene = destinationScene._data;
            _loaded.Remove(sourceScene._data);
            if (_active == sourceScene._data) _active = destinationScene._data;
        }

        /// <summary>
        /// All loads queued before this call finish in it, in request order, each marked done once
        /// its builder has run; in Unity a load may take several frames.
        /// </summary>
        internal static void ProcessLoads() {
            var loads = _pending.ToArray();
            _pending.Clear();
            foreach (var p in loads) {
                Load(p.name, p.mode);
                p.op.isDone = true;
            }
        }

        static void Load(string name, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single) {
                foreach (GameObject g in Engine.AllObjects().Where(g => g._scene != _dontDestroyOnLoad && g.transform.parent == null).ToArray())
                    Engine.DestroyNow(g);
                _loaded.Clear();
            }
            var scene = new SceneData { name = name };
            _loaded.Add(scene);
            if (mode == LoadSceneMode.Single) _active = scene;
            _building = scene;
            try {
                _builders[name]();
            } catch (Exception e) {
                Engine.LogException(e);
            } finally {
                _building = null;
            }
        }

        internal static void Reset() {
            _pending.Clear();
            _loaded.Clear();
            _active = new SceneData { name = "Untitled" };
            _loaded.Add(_active);
            _building = null;
        }
    }
}
