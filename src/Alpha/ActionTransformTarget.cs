/*
 * Wraps a Transform as something the actions can animate. Position and rotation read and write
 * world values, or local ones when the local flag is set. Scale is always local, and visibility is
 * the object's own active flag. Running or stopping actions hands this target to the current scene
 * controller's action manager, and does nothing once the controller is shutting down.
 */
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Lets the actions animate a plain Transform (position, rotation, scale, visibility of its object).
	/// A transform has no colour of its own: the colour is only kept.
	/// </summary>
	public class ActionTransformTarget : IActionTarget
	{
		protected readonly Transform _transform;
		protected Vector2 _size;
		protected Color _color = Color.white;
		bool _local;

		public ActionTransformTarget(Transform transform, bool localMode = false)
		{
			_transform = transform;
			_local = localMode;
		}

		public virtual Vector2 Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public virtual Vector3 Position
		{
			get { return _local ? _transform.localPosition : _transform.position; }
			set { if (_local) _transform.localPosition = value; else _transform.position = value; }
		}

		public virtual Vector3 Rotation
		{
			// Rotation is read back as Euler angles in 0..360, so setting (0, 0, -90) reads back
			// as (0, 0, 270).
			get { return _local ? _transform.localRotation.eulerAngles : _transform.rotation.eulerAngles; }
			set { if (_local) _transform.localRotation = Quaternion.Euler(value); else _transform.rotation = Quaternion.Euler(value); }
		}

		public virtual Vector3 Scale
		{
			// Scale ignores the local flag: it is always localScale.
			get { return _transform.localScale; }
			set { _transform.localScale = value; }
		}

		public virtual Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		public virtual bool Visible
		{
			// This reads activeSelf, so an object under an inactive parent still reports true.
			get { return _transform.gameObject.activeSelf; }
			set { _transform.gameObject.SetActive(value); }
		}

		public virtual bool ActionsLocalMode
		{
			get { return _local; }
			set { _local = value; }
		}

		public void RunAction(Action action)
		{
			if (!SceneController.IsShuttingDown)
				SceneController.Instance.ActionManager.AddAction(this, action);
		}

		public void StopAction(Action action)
		{
			if (!SceneController.IsShuttingDown)
				SceneController.Instance.ActionManager.RemoveAction(this, action);
		}

		public void StopAction(int tag)
		{
			if (!SceneController.IsShuttingDown)
				SceneController.Instance.ActionManager.RemoveAction(this, tag);
		}

		public void StopAllActions()
		{
			if (!SceneController.IsShuttingDown)
				SceneController.Instance.ActionManager.RemoveTarget(this);
		}
	}
}
