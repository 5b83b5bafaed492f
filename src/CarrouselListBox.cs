/*
 * Lays out carousel items as a list rather than a tap carousel: items keep the usual spacing in
 * the middle and shrink, fade and draw closer to the centre near both edges. SetPositions places
 * the selected item near the top, CorrectDelta limits scrolling so the ends stay inside the view,
 * and UpdateChilds turns each position into scale, opacity and visibility.
 */
using UnityEngine;

public class CarrouselListBox : CarrouselMenu {
    protected override void Awake() {
        base.Awake();
        TapEnabled = false;
    }
    protected override void UpdateChilds() {
			float normalStart = 1f - ScaleStep;
			float normalCoeff = 1f / (ScaleStep * ScaleStep);
			for (int i = 0; i < _childs.Count; i++) {
				var gui = _childs[i];
				// Maps the distance from the centre to 0 at the middle and 1 at the edge of the
				// collider.
				float normalPos = Mathf.Abs(_positions[i] * 2f) / (Orientation == ScrollOrientation.Vertical ? ColliderSize.y : ColliderSize.x);
				normalPos = Mathf.Clamp01(normalPos);

				float coeff = 1f;
				if (normalPos > normalStart) {
					var d = normalPos - normalStart;
					// Beyond 1 - ScaleStep, the size falls off in a curve and reaches 0 at the
					// edge. With ScaleStep 0.25 and a value of 0.875: d = 0.125, and coeff = 1 -
					// 0.015625 × 16 = 0.75.
					coeff = 1f - d * d * normalCoeff;
				}

				bool isInside = coeff > 0f;

				float position = _positions[i];
				if (coeff < 1f) {
					if (position > 0f) {
						// Moves a shrinking item up to half a step toward the centre, so items
						// near the edge close up.
						position -= DistanceStep / 2f * (1f - coeff);
					}
					else {
						position += DistanceStep / 2f * (1f - coeff);
					}
				}

				isInside = isInside && IsPositionInside(position);
				gui.gameObject.SetActive(isInside);
				if (isInside) {
					gui.transform.localPosition = Orientation == ScrollOrientation.Vertical ? new Vector3(0f, position, ChildsZMargin)
																							: new Vector3(position, 0f, ChildsZMargin);
					if (Orientation == ScrollOrientation.Vertical) {
						gui.transform.localScale = new Vector3(1f, coeff, coeff);
					}
					else {
						gui.transform.localScale = new Vector3(coeff, 1f, coeff);
					}
					gui.Color = Help.SetOpacity(gui.Color, coeff);
				}
			}
		}

	protected override float CorrectDelta(float delta) {
		// Allows whole steps within half the view, minus 0.3 of a step. With a view of 500 and a
		// step of 100, that gives 200 - 30 = 170: the first item can't go below 170 and the last
		// can't go above -170.
		var indent = Mathf.Floor((Orientation == ScrollOrientation.Vertical ? ColliderSize.y : ColliderSize.x) / 2f / DistanceStep) * DistanceStep - DistanceStep * 0.3f;
		var check = _positions[_positions.Count - 1] + delta;
		if (check > -indent) {
			delta += -indent - check;
		}

		check = _positions[0] + delta;
		if (check < indent) {
			delta += indent - check;
		}

		return delta;
	}
	
	/// <summary>
	/// Only checks the selected index; items are not reordered.
	/// </summary>
	protected override void Sort() {
		CheckSelectedIndex();
	}

	protected override void SetPositions() {
		if (_selectedIndex < 0 || _selectedIndex >= _childs.Count) {
			_selectedIndex = 0;
		}
		// The selected item sits at the upper indent, and each later item is one step lower. With
		// a step of 100, an extent of 500 and selection 2, item 0 is at 400, item 2 at 200 and
		// item 3 at 100.
		var indent = Mathf.Floor(ColliderSize.y / 2f / DistanceStep) * DistanceStep;
		for (int i = 0, delta = -_selectedIndex; i < _positions.Count; i++, delta = i - _selectedIndex) {
			_positions[i] = -delta * DistanceStep + indent;
		}
	}

    public void CorrectSelection()
    {
        // Scrolling by the correction for a zero delta brings the ends back within bounds before
        // the selection is applied again.
        Scroll(CorrectDelta(0f));
        SetSelection(_selectedIndex);
    }
}
