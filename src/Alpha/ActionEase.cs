/*
 * Wraps an ActionInterval so that its progress follows a curve instead of a straight line. Each
 * ease takes the inner action's duration when it is built. The inherited ActionInterval.Step turns
 * elapsed time into a fraction f from 0 to 1, and the ease's Update reshapes f and passes it to
 * the inner action's Update, so the inner action never advances a clock of its own. Start and Stop
 * are forwarded so the inner action works on the same target. The three bounce curves share one
 * piecewise function defined on ActionEaseBounceOut.
 */
using UnityEngine;

namespace Alpha
{
	public abstract class ActionEase : ActionInterval
	{
		protected ActionInterval _action;

		protected ActionEase( ActionInterval action ) : base( action.Duration )
		{
			_action = action;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );
			// Starting the inner action is what makes it capture its start values from the target,
			// such as the position an ActionPositionBy moves from.
			_action.Start( target );
		}

		internal override void Stop()
		{
			// Stopped in the reverse order of Start: the inner action first, then the ease drops
			// its own target.
			_action.Stop();
			base.Stop();
		}
	}

	public class ActionEaseRateIn : ActionEase
	{
		private float _rate;
		
		public ActionEaseRateIn( ActionInterval action, float rate = 2.0f ) : base( action )
		{
			_rate = rate;
		}

		internal override void Update( float f )
		{
			// With the default rate 2, f = 0.5 becomes 0.25, so progress starts slowly and catches
			// up by f = 1.
			_action.Update( Mathf.Pow( f, _rate ) );
		}
	}

	public class ActionEaseRateOut : ActionEase
	{
		private float _rate;
		
		public ActionEaseRateOut( ActionInterval action, float rate = 2.0f ) : base( action )
		{
			// Stores the reciprocal so that Update takes a root: with rate 2, f = 0.25 becomes
			// 0.25^0.5 = 0.5, which is fast at first and then slows.
			_rate = 1 / rate;
		}
		
		internal override void Update( float f )
		{
			_action.Update( Mathf.Pow( f, _rate ) );
		}
	}

	public class ActionEaseRateInOut : ActionEase
	{
		private float _rate;
		
		public ActionEaseRateInOut( ActionInterval action, float rate = 2.0f ) : base( action )
		{
			_rate = rate;
		}
		
		internal override void Update( float f )
		{
            // Doubling f splits the curve at its midpoint. With rate 2, f = 0.25 maps to 0.5 *
            // 0.5^2 = 0.125 and f = 0.75 maps to 1 - 0.5 * 0.5^2 = 0.875, and both halves meet at
            // 0.5.
            f *= 2.0f;
			
			if ( f < 1 ) {
                _action.Update( 0.5f * Mathf.Pow( f , _rate ) );
			} else {
                _action.Update( 1 - 0.5f * Mathf.Pow( 2 - f , _rate ) );
			}
		}
	}

	public class ActionEaseBackIn : ActionEase
	{
		private float _overshoot;
		
		public ActionEaseBackIn( ActionInterval action, float overshoot = 1.70158f ) : base( action )
		{
			_overshoot = overshoot;
		}

        internal override void Update( float f )
		{
			// The cubic dips below zero before it rises. With the default overshoot, f = 0.5 gives
			// 0.25 * (1.35079 - 1.70158) ≈ -0.088, while f = 0 gives 0 and f = 1 gives 1.
			_action.Update( f * f * ( ( _overshoot + 1 ) * f - _overshoot ) );
		}
	}

	public class ActionEaseBackOut : ActionEase
	{
		private float _overshoot;
		
		public ActionEaseBackOut( ActionInterval action, float overshoot = 1.70158f ) : base( action )
		{
			_overshoot = overshoot;
		}
		
		internal override void Update( float f )
		{
			// Shifting f into -1..0 mirrors the back-in curve, so the value passes 1 before
			// settling: f = 0 gives 1 - 1 = 0 and f = 1 gives 1.
			f--;
            _action.Update( 1 + f * f * ( ( _overshoot + 1 ) * f + _overshoot ) );
		}
	}

	public class ActionEaseBackInOut : ActionEase
	{
		private float _overshoot;
		
		public ActionEaseBackInOut( ActionInterval action, float overshoot = 2.5949094f ) : base( action )
		{
			_overshoot = overshoot;
		}
		
        internal override void Update( float f )
		{
			// Each half runs the back curve over half the time and half the range. At f = 0.5 the
			// second branch gets f = -1 and returns -1 / 2 + 1 = 0.5, where the halves join.
			f *= 2;
			
			if ( f < 1 ) {
				_action.Update( ( f * f * ( ( _overshoot + 1 ) * f - _overshoot ) ) / 2 );
			} else {
				f -= 2;
                _action.Update( ( f * f * ( ( _overshoot + 1 ) * f + _overshoot ) ) / 2 + 1 );
			}
		}
	}

	public class ActionEaseElasticIn : ActionEase
	{
		private float _period;
		
		public ActionEaseElasticIn( ActionInterval action, float period = -Mathf.PI / 4 ) : base( action )
		{
			_period = period;
		}
		
        internal override void Update( float f )
		{
			float newT = 0;
			
			// The endpoints are passed through unchanged so the inner action lands exactly on its
			// start and end values instead of on whatever the formula gives there.
			if ( f == 0 || f == 1 ) {
				newT = f;
			} else {
				float s = _period / 4;				
				f--;
				
				newT = -Mathf.Pow( 2, 10 * f ) * Mathf.Sin( (f - s) * ( Mathf.PI * 2 ) / _period ); 
			}

			_action.Update( newT );
		}
	}

	public class ActionEaseElasticOut : ActionEase
	{
		private float _period;
		
		public ActionEaseElasticOut( ActionInterval action, float period = Mathf.PI / 4 ) : base( action )
		{
			_period = period;
		}
		
        internal override void Update( float f )
		{
			float newT = 0;
			
			if ( f == 0 || f == 1 ) {
				newT = f;
			} else {
				float s = _period / 4;				
				
				// The 2^(-10 f) factor shrinks the oscillation around 1 as f grows, so the value
				// wobbles less and less as it settles.
				newT = Mathf.Pow( 2, -10 * f ) * Mathf.Sin( (f - s) * ( Mathf.PI * 2 ) / _period ) + 1;
			}
			
			_action.Update( newT );
		}
	}

	public class ActionEaseElasticInOut : ActionEase
	{
		private float _period;
		
		public ActionEaseElasticInOut( ActionInterval action, float period = Mathf.PI / 4 ) : base( action )
		{
			_period = period;
		}

		internal override void Start( IActionTarget target )
		{
			base.Start( target );

			// A period of zero would divide by zero in Update, so it is replaced with 0.3 * 1.5 =
			// 0.45 when the action starts.
			if ( _period == 0 ) {
				_period = 0.3f * 1.5f;
			}
		}

		internal override void Update( float f )
		{
			float newT = 0;
			
			if ( f == 0 || f == 1 ) {
                newT = f;
			} else {
                f *= 2;

                float s = _period / 4;
                f--;
				
				// After doubling and subtracting 1, f is negative in the first half and
				// non-negative in the second, which selects the growing or the decaying
				// oscillation. Since s is a quarter period, both branches give 0.5 at the
				// midpoint.
				if ( f < 0 ) {
                    newT = -0.5f * Mathf.Pow( 2, 10 * f ) * Mathf.Sin( (f - s) * ( Mathf.PI * 2 ) / _period );
				} else {
                    newT = Mathf.Pow( 2, -10 * f ) * Mathf.Sin( (f - s) * ( Mathf.PI * 2 ) / _period ) * 0.5f + 1;
				}
			}
			
			_action.Update( newT );
		}
	}

	public class ActionEaseSinIn : ActionEase
	{
        public ActionEaseSinIn( ActionInterval action ) : base( action )
		{
		}

        internal override void Update( float f )
		{
            // 1 - cos(f * PI / 2) starts flat, gives 0 at f = 0 and reaches 1 at f = 1.
            _action.Update( -1 * Mathf.Cos( f * ( Mathf.PI / 2 ) ) + 1 );
		}
	}

	public class ActionEaseSinOut : ActionEase
	{
		public ActionEaseSinOut( ActionInterval action ) : base( action )
		{
		}
		
        internal override void Update( float f )
		{
			_action.Update( Mathf.Sin( f * ( Mathf.PI / 2 ) ) );
		}
	}

	public class ActionEaseSinInOut : ActionEase
	{
		public ActionEaseSinInOut( ActionInterval action ) : base( action )
		{
		}
		
        internal override void Update( float f )
		{
            // Half a cosine period rescaled to 0..1: f = 0.5 gives 0.5 * (1 - cos(PI / 2)) = 0.5.
            _action.Update( -0.5f * ( Mathf.Cos( Mathf.PI * f ) - 1 ) );
		}
	}

	public class ActionEaseExponentialIn : ActionEase
	{
		public ActionEaseExponentialIn( ActionInterval action ) : base( action )
		{
		}
		
        internal override void Update( float f )
		{
            // The guard is needed because 2^(10 * (0 - 1)) is about 0.001, not 0, so without it
            // the inner action would not begin exactly at its start value.
            _action.Update( f == 0 ? 0 : Mathf.Pow( 2, 10 * ( ( f / 1 ) - 1 ) ) );
		}
	}

	public class ActionEaseExponentialOut : ActionEase
	{
		public ActionEaseExponentialOut( ActionInterval action ) : base( action )
		{
		}
		
        internal override void Update( float f )
		{
            // In the same way, 1 - 2^-10 falls short of 1, so f = 1 is passed through to reach the
            // end value exactly.
            _action.Update( f == 1 ? 1 : -Mathf.Pow( 2, -10 * f / 1 ) + 1 );
		}
	}

	public class ActionEaseExponentialInOut : ActionEase
	{
		public ActionEaseExponentialInOut( ActionInterval action ) : base( action )
		{
		}
		
        internal override void Update( float f )
		{
			// The endpoints skip the formula for the same reason as in the in and out versions. At
			// f = 0.5 the doubled f is 1, and the second branch gives 0.5 * (-2^0 + 2) = 0.5.
			if ( f != 1 && f != 0 ) {
                f *= 2;

                if ( f < 1 ) {
                    f = 0.5f * Mathf.Pow( 2, 10 * ( f - 1 ) );
				} else {
                    f = 0.5f * ( -Mathf.Pow( 2, -10 * ( f - 1 ) ) + 2 );
				}
			}

			_action.Update( f );
		}
	}

	public class ActionEaseBounceIn : ActionEase
	{
        public ActionEaseBounceIn( ActionInterval a ) : base( a )
        {
		}

        internal override void Update( float f )
		{
			if ( f != 0 && f != 1 ) {
                // Mirrors the bounce-out curve in both time and value, so the bounces happen at
                // the start instead of the end.
                f = 1 - ActionEaseBounceOut.bounceTime( 1 - f );
			}
			
			_action.Update( f );
		}
	}

	public class ActionEaseBounceOut : ActionEase
	{
		public ActionEaseBounceOut( ActionInterval a ) : base( a )
		{
		}

		/// <summary>
		/// Four parabolas share the same curvature of 7.5625. The first rises from 0 to 1 at f =
		/// 4/11, and each later one is a smaller bounce whose lowest point is 0.75, 0.9375 and
		/// 0.984375. At f = 1 the last segment gives 7.5625 * (1/22)^2 + 0.984375 = 1.
		/// </summary>
		internal static float bounceTime( float f )
		{
            if ( f < 4f / 11f ) {
                return 7.5625f * f * f;
            } else if ( f < 8f / 11f ) {
                f -= 6f / 11f;
                return 7.5625f * f * f + 0.75f;
            } else if ( f < 10f / 11f ) {
                f -= 9f / 11f;
                return 7.5625f * f * f + 0.9375f;
            } else {
                f -= 21f / 22f;
                return 7.5625f * f * f + 0.984375f;
            }
		}

        internal override void Update( float f )
		{
			if ( f != 0 && f != 1 ) {
                f = ActionEaseBounceOut.bounceTime( f );
			}
			
			_action.Update( f );
		}
	}

	public class ActionEaseBounceInOut : ActionEase
	{
        public ActionEaseBounceInOut( ActionInterval a ) : base( a )
        {
        }
		
        internal override void Update( float f )
		{
			if ( f != 0 || f != 1 ) {
				// The first half plays a compressed, mirrored bounce-out over 0..0.5 and the
				// second half a compressed bounce-out over 0.5..1. For example, f = 0.25 gives (1
				// - bounceTime(0.5)) * 0.5 = (1 - 0.765625) * 0.5 ≈ 0.117.
				if ( f < 0.5 ) {
					f = ( 1 - ActionEaseBounceOut.bounceTime( 1 - ( f * 2 ) ) ) * 0.5f;
				} else {
					f = ActionEaseBounceOut.bounceTime( f * 2 - 1 ) * 0.5f + 0.5f;
				}
			}
			
			_action.Update( f );
		}
	}
}
