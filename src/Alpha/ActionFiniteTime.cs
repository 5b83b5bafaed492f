namespace Alpha
{
	/// <summary>
	/// Base class for actions that have finite time duration.
	/// </summary>
	public abstract class ActionFiniteTime : Action
	{
		/// <summary>
		/// Given in seconds. Instant actions hold zero here, and containers read it to split their
		/// own time among their children.
		/// </summary>
		protected float _duration;

		/// <summary>
		/// Gets the duration of the action.
		/// </summary>
		/// <value>The duration of the action, in seconds</value>
		public virtual float Duration
		{
			get { return _duration; }
		}

		protected ActionFiniteTime()
		{
		}
	}
}
