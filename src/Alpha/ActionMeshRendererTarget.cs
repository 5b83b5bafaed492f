using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Lets the actions animate a MeshRenderer: its transform, and its colour through the renderer's material.
	/// </summary>
	public class ActionMeshRendererTarget : ActionTransformTarget
	{
		readonly MeshRenderer _renderer;

		public ActionMeshRendererTarget(MeshRenderer renderer, bool localMode = false)
			: base(renderer.transform, localMode)
		{
			_renderer = renderer;
		}

		public override Color Color
		{
			get { return _renderer.material.color; }
			set { _renderer.material.color = value; }
		}
	}
}
