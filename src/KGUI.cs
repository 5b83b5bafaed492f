/*
 * Base for HUD elements. Load marks the element loaded and switches off shadows and light and
 * reflection probes on any MeshRenderer. Start calls Load only if nothing has loaded the element
 * yet, so calling Load earlier prevents a second run. Subclasses override SortingOrder, Layer and
 * Load to pass settings on to their children.
 */
using System;
using UnityEngine;

public class KGUI : ActionObject
{
    private int _sortingOrder;

    public bool IsLocked;
    
    protected bool _isLoaded;
    protected Action _onDestroy;

    public virtual int SortingOrder
    {
        get
        {
            return _sortingOrder;
        }

        set
        {
            _sortingOrder = value;
        }
    }

    public virtual int Layer
    {
        get
        {
            return gameObject.layer;
        }

        set
        {
            gameObject.layer = value;
        }
    }

    public virtual void Load()
    {
        _isLoaded = true;

        var renderer = gameObject.GetComponent<MeshRenderer>();
        if (renderer == null)
            return;

        renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        renderer.receiveShadows = false;
        renderer.useLightProbes = false;
        renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }

    protected virtual void Start()
    {
        if (!_isLoaded)
            Load();
    }

    /// <summary>
    /// Each axis value above 1 is absolute, below 0 is an offset from the far edge, and 0 to 1 is a
    /// fraction. With a width of 720, x = 0.5 gives 360, x = -20 gives 700, and x = 300 stays 300.
    /// </summary>
    public void NativePosition(float x, float y, float z = 0)
    {
        float screenX;
        if (x > 1)
        {
            screenX = x;
        }
        else if (x < 0)
        {
            screenX = Help.ScreenSize.x + x;
        }
        else
        {
            screenX = Help.ScreenSize.x * x;
        }

        float screenY;
        if (y > 1)
        {
            screenY = y;
        }
        else if (y < 0)
        {
            screenY = Help.ScreenSize.y + y;
        }
        else
        {
            screenY = Help.ScreenSize.y * y;
        }

        gameObject.transform.position = new Vector3(screenX, screenY, z);
    }

    public void NativePosition(Vector3 v)
    {
        NativePosition(v.x, v.y, v.z);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Runs after the base teardown, and only when a callback is set.
        if (_onDestroy != null)
            _onDestroy();
    }

    public virtual void Close(Action callBack)
    {
        
    }
}
