using UnityEngine;
using System.Linq;

namespace Alpha
{
	/// <summary>
	/// Base class for actions that have an interval of time.
	/// </summary>
	public abstract class ActionInterval : ActionFiniteTime
	{
		/// <summary>
		/// The amount of time elapsed since the action started.
		/// 
		/// Values go from zero (i.e. action just started) to duration. When the value reaches
		/// duration the action is marked as complete.
		/// </summary>
		protected float _elapsed;

		/// <summary>
		/// Marker that the action is in its first iteration.
		/// </summary>
		protected bool _firstTick;

		/// <summary>
		/// Zero or negative durations become float.Epsilon so that _elapsed / _duration never
		/// divides by zero.
		/// </summary>
		protected ActionInterval( float duration )
		{
			_duration = duration;

			// whoa... check against very low duration... we don't want zero or negative
			if ( _duration <= 0 ) {
				_duration = float.Epsilon;
			}

			_elapsed = 0;
			_firstTick = true;
		}

		/// <summary>
		/// Gets the amount of elapsed time, in seconds.
		/// </summary>
		/// <value>The elapsed time, in seconds.</value>
		public float Elapsed
		{
			get {
				return _elapsed;
			}
		}

		/// <summary>
		/// Gets a value indicating the state of the action.
		/// </summary>
		/// <value><c>true</c> if this instance is done; otherwise, <c>false</c>.</value>
		public override bool isDone
		{
			get {
				return _elapsed >= _duration;
			}
		}

		/// <summary>
		/// The first Step after Start discards dt and reports fraction 0, so the start state is
		/// applied before time advances. Duration 1 with dt 0.5 per frame gives 0, 0.5, 1.
		/// </summary>
		internal override void Step( float dt )
		{
			if ( _firstTick ) {
				_firstTick = false;
				_elapsed = 0;
			} else {
				_elapsed += dt;
			}

			// Clamped to 1 so that overshooting time never extrapolates past the end value.
			Update( Mathf.Min( 1, _elapsed / _duration ) );
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_firstTick = true;
			_elapsed = 0;
		}
	}

	/// <summary>
	/// Move the target by a relative amount.
	/// </summary>
	public class ActionPositionBy : ActionInterval
	{
		protected Vector3 _startValue;
		protected Vector3 _delta;
        
		public ActionPositionBy( Vector3 position, float duration ) : base( duration )
		{
			_delta = position;
		}
        
		public ActionPositionBy( float x, float y, float z, float duration ) : base( duration )
		{
			_delta = new Vector3( x, y, z );
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			// Captured at Start, not at construction, so the move is relative to wherever the
			// target is when the action runs.
			_startValue = _target.Position;
		}

		internal override void Update( float f )
		{
			_target.Position = _startValue + _delta * f;
		}
	}

	/// <summary>
	/// Move the target to a new position ignoring the actual value.
	/// </summary>
	public class ActionPositionTo : ActionPositionBy
	{
		protected Vector3 _endValue;
        
		public ActionPositionTo( Vector3 position, float duration ) : base( position, duration )
		{
			_endValue = position;
		}
        
		public ActionPositionTo( float x, float y, float z, float duration ) : base( x, y, z, duration )
		{
			// The base constructor stored (x, y, z) in _delta. Here it becomes the absolute
			// destination.
			_endValue = _delta;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			// Recomputed on every Start so that a reused or repeated action still ends at
			// _endValue.
			_delta = _endValue - _startValue;
		}
	}

	public class ActionPositionRandom : ActionPositionBy
	{
		private Vector3 _center;
		private float _minRadius;
		private float _maxRadius;
		
		public ActionPositionRandom( Vector3 center, float minRadius, float maxRadius, float duration ) : base( center, duration )
		{
			_center = center;
			_minRadius = minRadius;
			_maxRadius = maxRadius;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			
			// Picks a point on a ring around the center in the XY plane. The z delta works out to
			// zero, so the target keeps its z.
			float angle = UnityEngine.Random.Range( 0, Mathf.PI * 2 );
			float radius = UnityEngine.Random.Range( _minRadius, _maxRadius );
			
			_delta.x = _center.x + Mathf.Cos( angle ) * radius;
			_delta.y = _center.y + Mathf.Sin( angle ) * radius;
			_delta.z = _startValue.z;
			_delta -= _startValue;
		}
	}

	public class ActionPositionDropTo : ActionPositionBy
	{
		protected Vector3 _endValue;
		protected float _flection;
		protected bool _leftFlection;
        
		public ActionPositionDropTo( Vector3 position, float duration, float flection, bool leftFlection = false ) : base( position, duration )
		{
			_endValue = position;
			_flection = flection;
			_leftFlection = leftFlection;
		}
        
		public ActionPositionDropTo( float x, float y, float z, float duration, float flection, bool leftFlection = false ) : base( x, y, z, duration )
		{
			_endValue = _delta;
			_flection = flection;
			_leftFlection = leftFlection;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_delta = _endValue - _startValue;
		}

		internal override void Update( float f )
		{
			if ( _leftFlection ) {
				// One axis follows f^_flection and the other sqrt(f), bending the path; both reach
				// the end at f = 1. With flection 2, f = 0.25 gives 0.0625 and 0.5.
				_target.Position = new Vector3( _startValue.x + _delta.x * Mathf.Pow( f, _flection ), _startValue.y + _delta.y * Mathf.Sqrt( f ), _startValue.z + _delta.z * f ); 
			} else {
				_target.Position = new Vector3( _startValue.x + _delta.x * Mathf.Sqrt( f ), _startValue.y + _delta.y * Mathf.Pow( f, _flection ), _startValue.z + _delta.z * f ); 
			}
		}
	}

	public class ActionRotateBy : ActionInterval
	{
		protected Vector3 _startValue;
		protected Vector3 _delta;
        
		public ActionRotateBy( Vector3 angle, float duration ) : base( duration )
		{
			_delta = angle;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_startValue = _target.Rotation;
		}

		internal override void Update( float f )
		{
			_target.Rotation = _startValue + _delta * f;
		}
	}

	public class ActionRotateTo : ActionRotateBy
	{
		protected Vector3 _endValue;
        
		public ActionRotateTo( Vector3 angle, float duration ) : base( angle, duration )
		{
			_endValue = angle;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );

            // Each start angle is reduced into (-360, 360) keeping its sign. The delta is then
            // wrapped into [-180, 180] so the turn takes the short way. Start 350 to end 10 gives
            // -340, wrapped to +20.
            if ( _startValue.x > 0 ) {
                _startValue.x = _startValue.x % 360.0f;
            } else {
                _startValue.x = _startValue.x % -360.0f;
            }

			_delta.x = _endValue.x - _startValue.x;

			if ( _delta.x > 180.0f ) {
				_delta.x -= 360.0f;
			}

            if ( _delta.x < -180.0f ) {
                _delta.x += 360.0f;
			}

            if ( _startValue.y > 0 ) {
                _startValue.y = _startValue.y % 360.0f;
            } else {
                _startValue.y = _startValue.y % -360.0f;
            }

            _delta.y = _endValue.y - _startValue.y;

            if ( _delta.y > 180.0f ) {
                _delta.y -= 360.0f;
            }

            if ( _delta.y < -180.0f ) {
                _delta.y += 360.0f;
            }

            if ( _startValue.z > 0 ) {
                _startValue.z = _startValue.z % 360.0f;
            } else {
                _startValue.z = _startValue.z % -360.0f;
            }

            _delta.z = _endValue.z - _startValue.z;

            if ( _delta.z > 180.0f ) {
                _delta.z -= 360.0f;
            }

            if ( _delta.z < -180.0f ) {
                _delta.z += 360.0f;
            }
		}
	}

	public class ActionScaleBy : ActionInterval
	{
		protected Vector3 _startValue;
		protected Vector3 _delta;
		protected Axes _axes;
        
		/// <summary>
		/// Additive: the end scale is start plus s. A start scale of 1 with s = 0.5 ends at 1.5.
		/// </summary>
		public ActionScaleBy( float s, float duration, Axes axes = Axes.All ) : base( duration )
		{
			_delta = new Vector3( s, s, s );
			_axes = axes;
		}
        
		public ActionScaleBy( float sx, float sy, float duration, Axes axes = Axes.All ) : base( duration )
		{
			_delta = new Vector3( sx, sy, 1 );
			_axes = axes;
		}
        
		public ActionScaleBy( Vector3 scale, float duration, Axes axes = Axes.All ) : base( duration )
		{
			_delta = scale;
			_axes = axes;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_startValue = _target.Scale;
		}

		internal override void Update( float f )
		{
			// With Axes.All every component is interpolated. Otherwise unselected components keep
			// whatever scale the target has at each Update.
			if ( _axes == Axes.All ) {
				_target.Scale = _startValue + _delta * f;
			} else {
				Vector3 v = _target.Scale;
				
				if ( ( _axes & Axes.X ) != 0 ) {
					v.x = _startValue.x + _delta.x * f;
				}
				
				if ( ( _axes & Axes.Y ) != 0 ) {
					v.y = _startValue.y + _delta.y * f;
				}
				if ( ( _axes & Axes.Z ) != 0 ) {
					v.z = _startValue.z + _delta.z * f;
				}
				
				_target.Scale = v;
			}
		}
	}

	public class ActionScaleTo : ActionScaleBy
	{
		protected Vector3 _endValue;
        
		public ActionScaleTo( float s, float duration, Axes axes = Axes.All ) : base( s, duration, axes )
		{
			_endValue = new Vector3( s, s, s );
		}
        
		public ActionScaleTo( float sx, float sy, float duration, Axes axes = Axes.All ) : base( sx, sy, duration, axes )
		{
			_endValue = new Vector3( sx, sy, 1 );
		}
        
		public ActionScaleTo( Vector3 scale, float duration, Axes axes = Axes.All ) : base( scale, duration, axes )
		{
			_endValue = scale;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_delta = _endValue - _startValue;
		}
	}

	public class ActionColorBy : ActionInterval
	{
		protected Color _startValue;
		protected Color _delta;
        
		public ActionColorBy( Color color, float duration ) : base( duration )
		{
			_delta = color;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_startValue = _target.Color;
            
		}

		internal override void Update( float f )
		{
			_target.Color = _startValue + _delta * f;
		}
	}

	public class ActionColorTo : ActionColorBy
	{
		protected Color _endValue;
        
		public ActionColorTo( Color color, float duration ) : base( color, duration )
		{
			_endValue = color;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_delta = _endValue - _startValue;
		}
	}

	public class ActionOpacityTo : ActionInterval
	{
		protected float _startValue;
		protected float _delta;
		protected float _endValue;

		public ActionOpacityTo( float opacity, float duration ) : base( duration )
		{
			_endValue = opacity;
		}
        
		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			// Only alpha is driven. RGB is read fresh from the target on every Update, so other
			// color changes are kept.
			_startValue = target.Color.a;
			_delta = _endValue - _startValue;
		}

		internal override void Update( float f )
		{
			Color c = _target.Color;
            c.a = _startValue + _delta * f;
			_target.Color = c;
		}
	}

	public class ActionDyeHard : ActionInterval
	{
		protected Color _startValue;
		protected Color _delta;
		protected Color _endValue;

		public ActionDyeHard( Color color, float duration ) : base( duration )
		{
			_endValue = color;
		}
        
		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_startValue = target.Color;
			_delta = _endValue - _startValue;
		}

		internal override void Update( float f )
		{
			// Alpha is read from the target each time and left as it is, so only RGB moves toward
			// the dye color.
			Color c = _target.Color;
			c.r = _startValue.r + _delta.r * f;
			c.g = _startValue.g + _delta.g * f;
            c.b = _startValue.b + _delta.b * f;
			_target.Color = c;
		}
	}

	public class ActionDelay : ActionInterval
	{
		public ActionDelay( float duration ) : base( duration )
		{

		}
        
		internal override void Update( float f )
		{

		}
	}

	/// <summary>
	/// Run several actions simultaneously.
	/// 
	/// The action union can run actions simultaneously until ending. Duration is defined
	/// by the longest action in the set.
	/// </summary>
	public class ActionUnion : ActionInterval
	{
		private ActionFiniteTime[] _actions;
        
		public ActionUnion( params ActionFiniteTime[] actions ) : base( 0 )
		{
			_actions = actions;
		
			// Replaces the Epsilon set by base(0); the union lasts as long as its longest child.
			_duration = 0;
            
			for ( int i = 0; i < _actions.Count(); i++ ) {
				_duration = Mathf.Max( _duration, _actions[ i ].Duration );
			}
        }

		internal override void Start( IActionTarget target )
		{
			base.Start( target );

			for ( int i = 0; i < _actions.Count(); i++ ) {
				_actions[ i ].Start( target );
			}
		}

		internal override void Stop()
		{
			for ( int i = 0; i < _actions.Count(); i++ ) {
				_actions[ i ].Stop();
			}

			base.Stop();
		}

		internal override void Update( float f )
		{
			ActionFiniteTime a = null;
			
			for ( int i = 0; i < _actions.Count(); i++ ) {
				a = _actions[ i ];

				// The child's share of the union's time. A 1 s child in a 4 s union gets f / 0.25:
				// it finishes at f = 0.25 and is held at 1 afterwards.
				float argh = a.Duration / _duration;

				if ( argh == 1f ) {
					a.Update( f );
				} else {
					a.Update( Mathf.Min( 1f, f / argh ) ); 
				}
			}
		}
	}

	public class ActionSequence : ActionInterval
	{
		private ActionFiniteTime[] _actions;
		private int _current;

		public ActionSequence( params ActionFiniteTime[] actions ) : base( 0 )
		{
			_actions = actions;
			_duration = 0;
            
			for ( int i = 0; i < _actions.Count(); i++ ) {
				// The sequence lasts as long as the sum of its children's durations.
				_duration += _actions[ i ].Duration;
			}
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );

			// start at beginning
			_current = 0;
			// Only the first child is started here. The others start as the sequence reaches them,
			// so they read the target's state left by the previous child.
			_actions[ _current ].Start( target );
		}

		internal override void Stop()
		{
			base.Stop();

			// only the current action should be stopped here, but some actions can be lost... 
			if ( _current < _actions.Length ) {
				_actions[ _current ].Stop();
			}
		}

		/// <summary>
		/// Finds the child i that owns f and its fraction range [pLow, pHigh]. Children of 1 s and
		/// 3 s give ranges [0, 0.25] and [0.25, 1].
		/// </summary>
		internal override void Update( float f )
		{
			int i = 0;
			float pLow = 0;
			float pHigh = 0;

			// Very, very, very special cases...
			if ( f <= 0 ) {
				// if f = 0 then the while loop will return i = 0, pLow = 0, pHigh = 0
				// so we face a division by zero if we don't keep this "if" here... :(
				// pHigh will be 0, always... :|
				i = 0;
				pHigh = _actions[ i ].Duration / _duration;
			}

            if ( f >= 1f ) {
				// if f = 1 then the while loop will return i = n, pLow = f, pHigh = 0
				// so we face a division by zero... also... :(
				i = _actions.Length - 1;
				pLow = ( _duration - _actions[ i ].Duration ) / _duration;
				pHigh = 1;
            } else {
                // If we got here. it's safe for us age back!

                for ( ; i < _actions.Length; i++ ) {
                    pHigh += _actions[ i ].Duration / _duration;

                    // A value of f exactly on a boundary belongs to the earlier child.
                    if ( pHigh >= f ) {
                        break;
                    }

                    pLow = pHigh;
                }
            }

			// clean up past actions... if any
			while ( i > _current ) {
                // the problem with this implementation is that any warped updates to past actions are lost...
                // solve it without destroying the value of "target"
                _actions[ _current ].Update( 1f );

				// If the child's Update left this sequence stopped, return rather than start the
				// next child with a null target.
				if ( _target == null ) {
					// unscheduled...
					return;
				}

				// Each skipped child is completed with Update(1) and stopped before the next one
				// starts. This way no child's end state is lost when one frame jumps past it.
				_actions[ _current ].Stop();
                _actions[ ++_current ].Start( _target );
			}

			// let's go back in time... maybe it'll be needed for the sequence to work.
			// if this is ever true... there is something horribly wrong...
            while ( i < _current ) {
                _actions[ _current ].Update( 0 );

				if ( _target == null ) {
					// unscheduled...
					return;
				}

                _actions[ _current ].Stop();
                _actions[ --_current ].Start( _target );
            }


            // if we got here then target still exists...
            if ( _target == null ) {
                // unscheduled...
                return;
            }

			// Local fraction within the child's range. With the ranges above, f = 0.5 gives (0.5 -
			// 0.25) / 0.75 = 0.333.
			_actions[ _current ].Update( ( f - pLow ) / ( pHigh - pLow ) );
		}
	}

	/// <summary>
	/// Repeat an action for a certain amount of times.
	/// 
	/// Because the action can be instant and have no duration, when doing the calcs we
	/// must always treat them as being of duration of 1.
	/// </summary>
	public class ActionRepeat : ActionInterval
	{
		private ActionFiniteTime _action;
		private bool _isInstant;
		private int _times;
		private float _step;
		private int _current;

		public ActionRepeat( ActionFiniteTime action, int times = int.MaxValue ) : base( action.Duration )
		{
			if ( times <= 0 ) {
				throw new System.NotSupportedException( "times value must be an integer greater than zero. Maybe you want to use ActionRepeatForever." );
			}

            _times = times;
            _action = action;
			// Total time is the child's duration times times, and _step is the fraction per
			// repetition. For example, times 4 gives _step 0.25.
			_duration = _duration * times;
			_step = 1f / times;
			_isInstant = _action is ActionInstant;

			// With times large enough that 1 / times rounds to zero, f / _step would divide by
			// zero. Instant children never use _step.
			if ( !_isInstant && _step == 0 ) {
				throw new System.Exception( "times value is very high." );
			}
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );

			// start at first action
			_action.Start( target );
			_current = 0;
		}

		internal override void Stop()
		{
			base.Stop();
			
			_action.Stop();
		}

		internal override void Update( float f )
		{
			// An instant child fires once per Update call, up to _times calls, whatever f is.
			if ( _isInstant ) {
				// instant actions must be triggered _times - times
				if ( _current < _times ) {
					_action.Update( 1.0f );
				}

				_current++;
			} else {
				// how many actions are completed...
				int i = (int) ( f / _step );
                
				// clear "past" actions if any...
				while ( i > _current && _current < _times - 1 ) {
					// was "while ( i > _current )" in cocos2d! I'm not allowing it... 
					// I don't know why cocos2d wanted to let the action complete when over...
					_action.Update( 1.0f );

					if ( _target == null ) {
						// unscheduled...
						return;
					}

					// Restarting makes the child read the target's state again. A relative move of
					// 1 unit repeated 3 times therefore moves 3 units in total.
					_action.Stop();
					_action.Start( _target );
					
					_current++;
				}
				
				// re-go back if needed... "future" actions
				while ( i < _current && _current > 0 ) {
					_action.Update( 0 );

					if ( _target == null ) {
						// unscheduled...
						return;
					}

					_action.Stop();
					_action.Start( _target );
					
					_current--;
				}
                
				// Played-it-smart-condom here... if unscheduled do not continue...
				if ( _target == null ) {
					// unscheduled...
					return;
				}

				// okaaay... looks like we're safe... let's continue!
				if ( f == 0 || f == 1 ) {
					// At the exact ends f is passed through, so the child gets exactly 0 or 1.
					_action.Update( f );
				} else {
					// The fraction within the current repetition. With times 4 and f = 0.6, i is 2
					// and the child gets 2.4 - 2 = 0.4.
					_action.Update( f / _step - _current );
				}
			}
		}
	}

	public class ActionJumpBy : ActionInterval
	{
		protected int _jumps;
		protected float _height;
		protected Vector3 _startValue;
		protected Vector3 _delta;

		/// <summary>
		/// Create a new ActionJumpBy object.
		/// </summary>
		/// <param name="position">Relative amounts of XYZ.</param>
		/// <param name="jumps">Number of jumps (integer, must be equal or above 1).</param>
		/// <param name="height">Maximum here of the jump.</param>
		/// <param name="duration">Duration of the action in seconds.</param>
		public ActionJumpBy( Vector3 position, int jumps, float height, float duration ) : base( duration )
		{
			_delta = position;
			// Fewer than one jump is raised to one.
			_jumps = jumps < 1 ? 1 : jumps;
			_height = height;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			_startValue = _target.Position;
		}

		internal override void Update( float f )
		{
			// Linear movement follows
			_target.Position = _startValue + _delta * f;

			// Now the jump!
			float y = f * _jumps;
			float a;
			
			// a is the progress within the current hop. 4a(1 - a) peaks at 1 when a = 0.5, so
			// _height is the top of each hop. Jumps 2 at f = 0.25 gives a = 0.5, the peak; at f =
			// 1, a = 0 and the target lands.
			a = y % 1;
			float y2 = _height * 4 * a * ( 1 - a );
			
			// The jump was calc'ed independently of the amount on y (in case of any) but
			// to be broken down further it must match the same amount. Otherwise the object
			// will lose track of its real position in the view.
			y2 += _delta.y * f;

			// calc horizontal pos...
			float x = _delta.x * f;

            // Overwrites the linear position set above. The hop is added on top of the linear y
            // movement.
            _target.Position = _startValue + new Vector3( x, y2, _delta.z * f );
		}
	}

	public class ActionJumpTo : ActionJumpBy
	{
		protected Vector3 _endValue;
        
		public ActionJumpTo( Vector3 position, int jumps, float height, float duration ) : base( position, jumps, height, duration )
		{
			_endValue = position;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			// Turns the absolute destination into a delta from the position at Start.
			_delta = _endValue - _startValue;
		}
	}
}
