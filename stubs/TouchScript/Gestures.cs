// Stand-in for TouchScript's gestures (TouchScript.Gestures: Gesture, TapGesture, PressGesture, ReleaseGesture,
// GestureStateChangeEventArgs): components with a State, a ScreenPosition and a StateChanged event; they are
// recognised only through TouchManager.Tap, the host's tap.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public Gesture.GestureState State { get; private set; }

		public GestureStateChangeEventArgs(Gesture.GestureState state) {
			State = state;
		}
	}

	public abstract class Gesture : MonoBehaviour
	{
		/// <summary>
		/// There are only two states here. TouchScript's gestures also pass through others, such as
		/// Began, Changed, Cancelled and Failed.
		/// </summary>
		public enum GestureState { Possible, Ended }

		public GestureState State { get; private set; }
		public Vector2 ScreenPosition { get; private set; }

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		// A touch at screenPosition completes this gesture: it ends, its listeners hear it, and it is ready again.
		internal void Recognize(Vector2 screenPosition) {
			ScreenPosition = screenPosition;
			State = GestureState.Ended;
			if (StateChanged != null)
				StateChanged(this, new GestureStateChangeEventArgs(State));
			State = GestureState.Possible;
		}
	}

	public class PressGesture : Gesture
	{
	}

	public class TapGesture : Gesture
	{
	}

	public class ReleaseGesture : Gesture
	{
	}
}
