using UnityEngine;

namespace Alpha.TextLabel
{
	/// <summary>
	/// A TextLabel that can be skewed: each vertex moves along x by Skew.x times its y, and along y by Skew.y times its x.
	/// </summary>
	public class TextLabelEx : TextLabel
	{
		Vector2 _skew;

		public Vector2 Skew
		{
			get { return _skew; }
			set { _skew = value; SetDirty(); }
		}

		protected override Vector3 ShapeVertex(Vector3 vertex)
		{
			return new Vector3(vertex.x + vertex.y * _skew.x, vertex.y + vertex.x * _skew.y, vertex.z);
		}
	}
}
