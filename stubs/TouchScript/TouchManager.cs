// Stand-in for TouchScript's TouchManager (TouchScript.TouchManager): the ordered touch layers, and the
// stand-in-only entry point Tap(GameObject), through which the host and the tests tap an object.
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.InputSources;
using TouchScript.Layers;

namespace TouchScript
{
	public class TouchManager : MonoBehaviour
	{
		static TouchManager _instance;

		readonly List<TouchLayer> _layers = new List<TouchLayer>();

		public static TouchManager Instance {
			get {
				if (!_instance)
					_instance = FindObjectOfType<TouchManager>();
				return _instance;
			}
		}

		public IList<TouchLayer> Layers {
			get { return _layers; }
		}

		// Puts the layer at index (moving it there if it is already in).
		public bool AddLayer(TouchLayer layer, int index) {
			if (layer == null)
				return false;
			_layers.Remove(layer);
			_layers.Insert(Mathf.Clamp(index, 0, _layers.Count), layer);
			return true;
		}

		public void ChangeLayerIndex(int at, int to) {
			TouchLayer layer = _layers[at];
			_layers.RemoveAt(at);
			_layers.Insert(to, layer);
		}

		// Stand-in only: a finger taps the target. Touches come in only while the touch manager and one of
		// its input sources are enabled; then the target's enabled press, tap and release gestures end, in
		// that order, each raising StateChanged with State Ended, and the answer is true. Otherwise nothing
		// happens and the answer is false.
		public static bool Tap(GameObject target) {
			TouchManager manager = Instance;
			if (!manager || !manager.enabled || !manager.gameObject.activeInHierarchy || !HasEnabledInput())
				return false;

			Vector2 screenPosition = Vector2.zero;
			Camera camera = manager.GetComponent<Camera>();
			if (camera != null)
				screenPosition = camera.WorldToScreenPoint(target.transform.position);

			Recognize<PressGesture>(target, screenPosition);
			Recognize<TapGesture>(target, screenPosition);
			Recognize<ReleaseGesture>(target, screenPosition);
			return true;
		}

		static bool HasEnabledInput() {
			foreach (InputSource input in FindObjectsOfType<InputSource>())
				if (input.enabled && input.gameObject.activeInHierarchy)
					return true;
			return false;
		}

		static void Recognize<T>(GameObject target, Vector2 screenPosition) where T : Gesture {
			foreach (T gesture in target.GetComponents<T>())
				if (gesture && gesture.enabled && gesture.gameObject.activeInHierarchy)
					gesture.Recognize(screenPosition);
		}
	}
}
