using UnityEngine;

namespace Alpha
{
	public class ActionRepeatForever : Action
	{
		private ActionInterval _action;
        
		public ActionRepeatForever( ActionInterval action )
		{
			_action = action;
		}

		public override bool isDone
		{
			get
			{
				// forever, baby...
				return false;
			}
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_action.Start( target );
		}

		internal override void Stop()
		{
			base.Stop();
			_action.Stop();
		}

		internal override void Step( float dt )
		{
			_action.Step( dt );
			// The inner Step may have left this action stopped, and then there is no target to
			// restart on.
			if ( _target != null && _action.isDone ) {
				// Taken before restarting, because Start resets the elapsed time.
				float diff = _action.Elapsed - _action.Duration;

				// action must go from beginning
				_action.Stop();
				// Start re-reads the start values from the target, so relative actions continue
				// from where the last cycle ended.
				_action.Start( _target );

				// this method can remove the action from target
				_action.Update( 0 );
				
				// and we must propagate the difference between elapsed and duration, if any
				if ( diff > 0 ) {
					_action.Update( diff );
				}
			}
		}

		internal override void Update( float f )
		{
		}
	}
}
