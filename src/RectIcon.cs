using UnityEngine;

/// <summary>
/// Coloured rectangle with a sprite icon in its middle
/// </summary>
public class RectIcon : RectMesh
{
	KSprite _icon;

	public void Build(Vector3 size, Color color, string collectionPath, string spriteName)
	{
		Build(size, color);

		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		_icon.transform.localPosition = new Vector3(0, 0, -0.01f);
		_icon.Layer = gameObject.layer;
		_icon.SortingOrder = SortingOrder;
		_icon.Load(collectionPath, spriteName);
	}
}
