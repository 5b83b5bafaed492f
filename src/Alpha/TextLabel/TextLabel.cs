// KText names the class Alpha.TextLabel.TextLabel; the other game files name it bare, without importing
// its namespace: importing it for every file lets both names reach the one class (and TextLabelEx).
global using Alpha.TextLabel;

using System.Collections.Generic;
using UnityEngine;

namespace Alpha.TextLabel
{
	/// <summary>
	/// A line or block of text drawn as a mesh, one quad per character, aligned on the object's position.
	/// Font size, spacing and maximum width are in pixels; Size and the mesh are in world units
	/// (pixels / SceneController.PixelsPerMeter). Words wrap to the maximum width (0: no limit).
	/// Changes are applied by Update(): every frame, or at once when called (Size applies them too).
	/// </summary>
	public class TextLabel : MonoBehaviour
	{
		// Center first: a text nobody aligns (a button's label) is centred
		public enum HorizontalAlignment { Center, Left, Right }
		public enum VerticalAlignment { Center, Top, Bottom }

		// the width of a character, as a part of the font size
		const float CHAR_WIDTH = 0.5f;

		string _text = string.Empty;
		Font _font;
		int _fontSize = 16;
		float _spacingY;
		Color _color = Color.white;
		HorizontalAlignment _horizontal;
		VerticalAlignment _vertical;
		int _maxWidth;

		MeshRenderer _renderer;
		Mesh _mesh;
		readonly List<string> _lines = new List<string>();
		Vector2 _size;
		bool _dirty = true;

		protected virtual void Awake()
		{
			CreateRenderer();
		}

		// the mesh and its renderer come with the label, even on an object not yet active
		void CreateRenderer()
		{
			if (_renderer != null)
				return;
			_mesh = gameObject.AddComponent<MeshFilter>().mesh;
			_renderer = gameObject.AddComponent<MeshRenderer>();
		}

		#region Properties
		public string Text
		{
			get { return _text; }
			set { _text = value ?? string.Empty; _dirty = true; }
		}

		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public int FontSize
		{
			get { return _fontSize; }
			set { _fontSize = value; _dirty = true; }
		}

		/// <summary>
		/// Extra space between lines, in pixels.
		/// </summary>
		public float SpacingY
		{
			get { return _spacingY; }
			set { _spacingY = value; _dirty = true; }
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; _dirty = true; }
		}

		public HorizontalAlignment Horizontal
		{
			get { return _horizontal; }
			set { _horizontal = value; _dirty = true; }
		}

		public VerticalAlignment Vertical
		{
			get { return _vertical; }
			set { _vertical = value; _dirty = true; }
		}

		/// <summary>
		/// Width in pixels beyond which words go to the next line; 0: no limit.
		/// </summary>
		public int MaxWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; _dirty = true; }
		}

		public int SortingOrder
		{
			get { CreateRenderer(); return _renderer.sortingOrder; }
			set { CreateRenderer(); _renderer.sortingOrder = value; }
		}

		/// <summary>
		/// Size of the text in world units.
		/// </summary>
		public Vector2 Size
		{
			get
			{
				Update();
				return _size;
			}
		}
		#endregion

		/// <summary>
		/// Applies the changes made since the last call: wraps the text and rebuilds the mesh.
		/// </summary>
		public void Update()
		{
			if (!_dirty)
				return;
			_dirty = false;

			float charWidth = _fontSize * CHAR_WIDTH;
			WrapLines(charWidth);

			float width = 0;
			foreach (string line in _lines)
				width = Mathf.Max(width, line.Length * charWidth);
			float height = _lines.Count == 0 ? 0 : _lines.Count * _fontSize + (_lines.Count - 1) * _spacingY;

			float pixelsPerMeter = SceneController.Instance.PixelsPerMeter;
			_size = new Vector2(width, height) / pixelsPerMeter;

			BuildMesh(charWidth, width, height, pixelsPerMeter);
		}

		void WrapLines(float charWidth)
		{
			_lines.Clear();
			if (_text.Length == 0)
				return;

			foreach (string paragraph in _text.Split('\n'))
			{
				if (_maxWidth <= 0)
				{
					_lines.Add(paragraph);
					continue;
				}

				string line = string.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					string longer = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && longer.Length * charWidth > _maxWidth)
					{
						_lines.Add(line);
						line = word;
					}
					else
					{
						line = longer;
					}
				}
				_lines.Add(line);
			}
		}

		void BuildMesh(float charWidth, float width, float height, float pixelsPerMeter)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();

			// top of the first line, from the object's position
			float top = _vertical == VerticalAlignment.Top ? 0 : _vertical == VerticalAlignment.Center ? height * 0.5f : height;

			for (int i = 0; i < _lines.Count; i++)
			{
				string line = _lines[i];
				float lineWidth = line.Length * charWidth;
				float left = _horizontal == HorizontalAlignment.Left ? 0 : _horizontal == HorizontalAlignment.Center ? -lineWidth * 0.5f : -lineWidth;
				float y = top - i * (_fontSize + _spacingY);

				for (int c = 0; c < line.Length; c++)
				{
					if (char.IsWhiteSpace(line[c]))
						continue;

					float x = left + c * charWidth;
					int first = vertices.Count;
					vertices.Add(ShapeVertex(new Vector3(x, y - _fontSize, 0) / pixelsPerMeter));
					vertices.Add(ShapeVertex(new Vector3(x, y, 0) / pixelsPerMeter));
					vertices.Add(ShapeVertex(new Vector3(x + charWidth, y, 0) / pixelsPerMeter));
					vertices.Add(ShapeVertex(new Vector3(x + charWidth, y - _fontSize, 0) / pixelsPerMeter));
					triangles.AddRange(new int[] { first, first + 1, first + 2, first, first + 2, first + 3 });
				}
			}

			Color[] colors = new Color[vertices.Count];
			for (int i = 0; i < colors.Length; i++)
				colors[i] = _color;

			CreateRenderer();
			_mesh.Clear();
			_mesh.vertices = vertices.ToArray();
			_mesh.colors = colors;
			_mesh.triangles = triangles.ToArray();
			_mesh.RecalculateBounds();
		}

		/// <summary>
		/// Final place of a vertex of the text (TextLabelEx skews it).
		/// </summary>
		protected virtual Vector3 ShapeVertex(Vector3 vertex)
		{
			return vertex;
		}

		/// <summary>
		/// Rebuilds the text at the next Update.
		/// </summary>
		protected void SetDirty()
		{
			_dirty = true;
		}
	}
}
