namespace Alpha
{
	/// <summary>
	/// Base class for all actions.
	/// </summary>
	public abstract class Action
	{
		/// <summary>
		/// Set by Start and cleared by Stop. Containers test it for null after a child's Update to
		/// see whether this action was stopped partway through.
		/// </summary>
		protected IActionTarget _target;

		/// <summary>
		/// User tag for the action. Can be used to identify the action
		/// </summary>
		public int Tag = int.MaxValue;

		/// <summary>
		/// Gets the target to which this action is applied.
		/// </summary>
		/// <value>The target to which this action is applied.</value>
		public IActionTarget Target
		{
			get { return _target; }
		}

		/// <summary>
		/// Gets a value indicating whether the action has finished.
		/// IMPORTANT: Always try to signal the end of the action to ensure the stop method
		/// is called when the action is over.
		/// </summary>
		/// <value><c>true</c> if this instance is done; otherwise, <c>false</c>.</value>
		public virtual bool isDone
		{
			get
			{
				// The base reports done at once, so the manager removes any action that does not
				// override this after its first Step.
				return true;
			}
		}

		/// <summary>
		/// Set this and send the action to the action manager by using the RunAction method.
		/// </summary>
		protected Action()
		{
		}

		/// <summary>
		/// Overrides call base first so that _target is set before they read the start state from
		/// it.
		/// </summary>
		internal virtual void Start( IActionTarget target )
		{
			_target = target;
		}

		internal virtual void Stop()
		{
			_target = null;
		}

		internal abstract void Step( float dt );

		internal abstract void Update( float f );
	}
}
