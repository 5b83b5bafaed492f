using UnityEngine;

/// <summary>
/// Coloured rectangle with a sprite icon in its middle
/// </summary>
public class RectIcon : RectMesh
{
	public void Build(Vector3 size, Color color, string collectionPath, string spriteName)
	{
		Build(size, color);

		var icon = new GameObject("Icon").AddComponent<KSprite>();
		icon.transform.parent = transform;
		icon.transform.localPosition = new Vector3(0, 0, -0.01f);
		icon.Layer = gameObject.layer;
		icon.SortingOrder = SortingOrder;
		icon.Load(collectionPath, spriteName);
	}
}
