/*
 * HUD element drawn by a RectMesh component. The parameterless Load always throws, so callers must
 * use Load(size, color). That overload adds the mesh, applies any sorting order set earlier,
 * builds the mesh and then runs the base Load.
 */
using System;
using UnityEngine;

public class KMesh : KGUI
{
    private RectMesh _mesh;
    /// <summary>
    /// Holds an order set before the mesh exists, so Load can apply it.
    /// </summary>
    private int _sortingOrder;
    
    public KMesh()
    {
        
    }

    public override int SortingOrder
    {
        get
        {
            return _sortingOrder;
        }
        set
        {
            _sortingOrder = value;
            if (_mesh != null)
                _mesh.SortingOrder = value;
        }
    }

    public override void Load()
    {
		throw new NotSupportedException("Loading KMesh without parameters doesn't supported!");
    }

    public void Load(Vector3 size, Color color)
    {
		_mesh = gameObject.AddComponent<RectMesh>();
		_mesh.SortingOrder = _sortingOrder;
        _mesh.Build(size, color);

        base.Load();
    }

    /// <summary>
    /// Size and Color go straight to the mesh, so they need Load(size, color) to have run.
    /// </summary>
    public override Vector2 Size
    {
        get
        {
            return _mesh.Size;
        }
        set
        {
            _mesh.Size = value;
        }
    }

    public override Color Color
    {
        get
        {
            return _mesh.Color;
        }
        set
        {
            _mesh.Color = value;
        }
    }
}
