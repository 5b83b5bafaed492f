// Stand-in for 2D Toolkit's assets (tk2dSpriteCollectionData, tk2dSpriteDefinition, tk2dFontData,
// tk2dSpriteAnimation) and the small components over them (tk2dSpriteAnimator, tk2dSpriteAttachPoint).
// No art ships: a collection is blank and answers every sprite name with a blank square sprite (tk2dRuntime.BlankSprite).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	// The attach points the sprite was given in the editor; a blank sprite has none.
	public class AttachPoint
	{
		public Vector3 position;
	}

	public string name;
	public Vector3[] positions;
	public Vector2[] uvs;
	public int[] indices;
	public Material material;
	public AttachPoint[] attachPoints = new AttachPoint[0];

	internal Rect LocalRect {
		get {
			Vector3 lo = positions[0], hi = positions[0];
			foreach (Vector3 p in positions) {
				lo = Vector3.Min(lo, p);
				hi = Vector3.Max(hi, p);
			}
			return new Rect(lo.x, lo.y, hi.x - lo.x, hi.y - lo.y);
		}
	}
}

public class tk2dSpriteCollectionData : Object
{
	// Index 0 stays empty: callers read id 0 as "no such sprite".
	readonly List<tk2dSpriteDefinition> _definitions = new List<tk2dSpriteDefinition> { null };
	readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

	string _assetName;

	public string assetName {
		get { return _assetName ?? name; }
		set { _assetName = value; }
	}

	public int GetSpriteIdByName(string spriteName) {
		int id;
		if (_ids.TryGetValue(spriteName, out id))
			return id;
		id = _definitions.Count;
		_definitions.Add(tk2dRuntime.BlankSprite.Create(spriteName));
		_ids[spriteName] = id;
		return id;
	}

	public tk2dSpriteDefinition GetSpriteDefinition(string spriteName) {
		return _definitions[GetSpriteIdByName(spriteName)];
	}
}

public class tk2dFontData : Object
{
}

public class tk2dSpriteAnimation : Object
{
}

// Plays a clip of its Library by name; with no art, there is nothing to play.
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public float ClipFps;

	/// <summary>
	/// Play does nothing here, unlike 2D Toolkit, which starts the named clip.
	/// </summary>
	public void Play(string clipName) {
	}
}

public class tk2dSpriteAttachPoint : MonoBehaviour
{
}
