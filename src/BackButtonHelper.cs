/*
 * Routes the Escape key to a stack of registered back-button catchers. Update polls the key each
 * frame, and InvokeNextCatcher calls only the most recently added catcher that is still alive.
 * Catchers join with Add and leave with Free, so the newest one handles presses until it is freed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BackButtonHelper : MonoBehaviour 
{
    #region Static
    private static BackButtonHelper _instance;
    public static BackButtonHelper Instance 
    { 
        get 
        {
            // Creates a host GameObject on first access. Awake runs during AddComponent, so
            // _catchers exists before the instance is returned.
            if (_instance == null)
                _instance = new GameObject("BackButtonHelper").AddComponent<BackButtonHelper>();

            return _instance;
        }
    }
    #endregion

    #region Private Members
    private List<IBackCatcher> _catchers;
    #endregion
    #region Lifecycle

    private void Awake()
    {
        _catchers = new List<IBackCatcher>();
    }

	private void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            InvokeNextCatcher();
	}

    #endregion

    #region Public interface method
    public void Add(IBackCatcher catcher)
    {
        _catchers.Add(catcher);
    }

    public void Free(IBackCatcher catcher)
    {
        _catchers.Remove(catcher);
    }

    public void InvokeNextCatcher()
    {
        if (_catchers.Count == 0) 
            return;

        var catcher = _catchers.Last();
        // Equals(null) also catches Unity objects that were destroyed but are still referenced.
        // Such entries are removed, and the search repeats on the next-newest catcher.
        if (catcher == null || catcher.Equals(null))
        {
            _catchers.Remove(catcher);
            this.InvokeNextCatcher();
            return;
        }

        // A catcher without a handler swallows the press, and older catchers are not tried.
        if (catcher.OnBackButtonPressed == null) 
            return;

        catcher.OnBackButtonPressed();
    }
    #endregion
}
