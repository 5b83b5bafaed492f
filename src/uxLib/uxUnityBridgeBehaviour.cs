/*
 * Base lifecycle for bridge components. Awake creates the native instance, links the bridge to
 * this object's name, then registers with the foundation. OnDestroy unregisters, unlinks and
 * destroys the native instance.
 */
using UnityEngine;

namespace uxLib
{
	public abstract class uxUnityBridgeBehaviour : MonoBehaviour
	{
		protected abstract void CreateNativeInstance();
		protected abstract void DestroyNativeInstance();

		protected uxUnityBridge _bridge = new uxUnityBridge();

		protected virtual void Awake()
		{
			CreateNativeInstance();

			if (_bridge != null)
			{
				_bridge.LinkUnityBridge(name);
			}

			uxFoundation.RegisterUnityBridgeBehaviour(this);
		}

		protected virtual void Start()
		{
			
		}

		protected virtual void OnDestroy()
		{
			uxFoundation.UnregisterUnityBridgeBehaviour(this);

			if (_bridge != null)
			{
                _bridge.UnlinkUnityBridge();
				DestroyNativeInstance();
				// Clearing the bridge makes any later OnDestroy skip this teardown.
				_bridge = null;
			}
		}
	}
}
