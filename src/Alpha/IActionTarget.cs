using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Anything the actions can animate: its position, rotation, scale, colour and visibility.
	/// </summary>
	public interface IActionTarget
	{
		Vector2 Size { get; set; }
		Vector3 Position { get; set; }
		Vector3 Rotation { get; set; }
		Vector3 Scale { get; set; }
		Color Color { get; set; }
		bool Visible { get; set; }

		/// <summary>
		/// True: Position and Rotation are local to the parent; false: they are world values.
		/// </summary>
		bool ActionsLocalMode { get; set; }

		void RunAction(Action action);
		void StopAction(Action action);
		void StopAction(int tag);
		void StopAllActions();
	}

	/// <summary>
	/// Callback of ActionCallFunc, invoked with the action's target.
	/// </summary>
	public delegate void ActionCallbackDelegate(IActionTarget target);
}
