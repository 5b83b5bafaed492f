/*
 * Stacks KGUI children vertically, centred on the panel's x axis, with Offset between neighbours
 * and VerticalMargin above and below. AddChild only parents a child and resets it to the origin;
 * Sort must then be called to lay the children out. Size sums the heights for the stack and
 * reports the widest child as its width.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackPanel : KGUI
{
	private List<KGUI> _childs;

	public float ZOffset = 0;
	public int VerticalMargin = 0;
	public int Offset = 20;

	private void Awake()
	{
		_childs = new List<KGUI>();
	}

	public int ChildsCount
	{
		get { return _childs.Count; }
	}

	public void AddChild(KGUI control, int i = -1)
	{
		// An out-of-range index, including the default -1, appends the child.
		if (i < 0 || i >= _childs.Count)
			_childs.Add(control);
		else
			_childs.Insert(i, control);
		control.transform.parent = transform;
		control.transform.localPosition = Vector3.zero;
		control.SortingOrder = SortingOrder;
		control.Layer = gameObject.layer;
	}

	/// <summary>
	/// Only drops the child from the list; its parent and position are unchanged.
	/// </summary>
	public void RemoveChild(KGUI control)
	{
		_childs.Remove(control);
	}

	public KGUI GetChild(int i)
	{
		// Only the upper bound is checked here.
		if (i >= _childs.Count)
			return null;

		return _childs[i];
	}

	public void Clear()
	{
		_childs.Clear();
	}

	public void Sort()
	{
		if (_childs.Count <= 1) return;
        // With two children, the positions are relative moves from their current places, which
        // assumes both are still at the origin set by AddChild. Example: heights 100 and 50 with
        // Offset 20 move them +35 and -60.
        if(_childs.Count==2)
        {
            _childs[0].transform.Translate(0, (_childs[1].Size.y + Offset) * 0.5f, 0);
            _childs[1].transform.Translate(0, (_childs[0].Size.y + Offset) * -0.5f, ZOffset);
            return;
        }
		_childs[0].transform.localPosition = new Vector3(0, 0, 0);
		// Puts the first child's top edge at half the panel height minus VerticalMargin. Example:
		// heights 100, 50, 50 with Offset 20 give Size.y 240 and y values 70, -25 and -95.
		_childs[0].transform.Translate(0, (Size.y - _childs[0].Size.y) * 0.5f - VerticalMargin, 0);

		for (int i = 1; i < _childs.Count; i++)
		{
			_childs[i].transform.localPosition = new Vector3(0, _childs[i - 1].transform.localPosition.y - (_childs[i - 1].Size.y + _childs[i].Size.y) * 0.5f - Offset, ZOffset*i);
		}
	}

	public void SetLeftSideAnchor()
	{
		// Moves the panel left by half its width, so a stack centred on its position now starts
		// there.
		transform.Translate(Size.x*-0.5f, 0, 0);
	}

	public override Vector2 Size
	{
		get
		{
			if (_childs.Count == 0) return Vector2.zero;

			float w = 0, h = 0;
			for (int i = 0; i < _childs.Count; i++)
			{
				if (i == 0)
					w = _childs[i].Size.x;
				else
				{
					w = Mathf.Max(_childs[i].Size.x, w);
					h += Offset;
				}
				h += _childs[i].Size.y;

			}

			// Example: heights 100, 50, 50 with Offset 20 and VerticalMargin 5 give 200 + 40 + 10
			// = 250.
			return new Vector2(w, h + VerticalMargin*2);
		}
	}
}
