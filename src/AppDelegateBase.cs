/*
 * Component base with empty, overridable application lifecycle hooks, and an IsActive flag that
 * starts true and is settable only inside the assembly.
 */
using UnityEngine;

public class AppDelegateBase : MonoBehaviour {
	bool 		_isActive = true;
	
	protected internal virtual void 	ApplicationInit() { }
	protected internal virtual void 	ApplicationQuit() { }
	protected internal virtual void 	ApplicationBecomeActive() { }
	protected internal virtual void 	ApplicationResignActive() { }
	
	public bool IsActive { get { return _isActive; } internal set { _isActive = value; } }
}
