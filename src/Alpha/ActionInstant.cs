using UnityEngine;
using System;

namespace Alpha
{
	/// <summary>
	/// Base of instant actions.
	/// </summary>
	public abstract class ActionInstant : ActionFiniteTime
	{
		protected ActionInstant( ) 
		{
			// force duration to zero to make this class an instant type
			_duration = 0;
		}

		/// <summary>
		/// Ignores dt and applies the end state at once. Since isDone stays true, the manager
		/// removes the action after this single Step.
		/// </summary>
		internal override void Step( float dt )
		{
			Update( 1 );
		}
	}

	/// <summary>
	/// Define the callback that will be invoked by ActionCallFunc against every target registered.
	/// </summary>
	public class ActionCallFunc : ActionInstant
	{
		private ActionCallbackDelegate _delegate;

		/// <summary>
		/// Struct delegate to execute once has been processed.
		/// </summary>
		public ActionCallFunc( ActionCallbackDelegate d )
		{
			_delegate = d;
		}

		/// <summary>
		/// The fraction is ignored. The callback runs on every Update call, receiving the current
		/// target.
		/// </summary>
		internal override void Update( float dt )
		{
			if ( _delegate != null ) {
				_delegate.Invoke( _target );
			}
		}
	}

	/// <summary>
	/// Will destroy a gameObject when executed.
	/// </summary>
	public class ActionDestroy : ActionInstant
	{
		private UnityEngine.Object _obj;
        
		public ActionDestroy( UnityEngine.Object obj )
		{
			_obj = obj;
		}
        
		internal override void Update( float dt )
		{
			if ( _obj != null ) {
				UnityEngine.Object.Destroy( _obj );
				// Cleared after destroying so that a later Update does nothing.
				_obj = null;
			}
		}
	}

	public class ActionCallEventHandler : ActionInstant
	{
		private EventHandler _delegate;
		private EventArgs _args;
		private object _sender;
		
		public ActionCallEventHandler( EventHandler hdl, object sender, EventArgs args )
		{
			_delegate = hdl;
			_args = args;
			_sender = sender;
		}
		
		internal override void Update( float dt )
		{
			if ( _delegate != null ) {
				_delegate( _sender, _args );
			}
		}
	}
}
