/*
 * Runs actions per target. Each target gets one entry that holds its active actions, and Update
 * steps every action of every entry once per call. An action is removed as soon as it reports
 * done, and an entry is removed as soon as its last action goes. Both lists are MutableLists, so
 * removals made while they are being walked, including removals caused from inside an action's
 * Step, move the walk's cursor back instead of skipping the next item.
 */
namespace Alpha
{
    /// <summary>
    /// Handles the execution of actions.
    /// </summary>
    public class ActionManager
    {
        private class Entry
        {
            public Entry()
            {
            }

            public MutableList<Action> Actions = new MutableList<Action>();
            public IActionTarget Target;

            public void Clear()
            {
                Actions.Clear();
                Target = null;
            }
        }

        private MutableList<Entry> _entries = new MutableList<Entry>();

        public ActionManager()
        {
        }

        private int FindEntry( IActionTarget target )
        {
            // Linear search that compares by reference. A target has at most one entry because
            // AddAction reuses the existing one.
            for ( int i = 0; i < _entries.Count; i++ ) {
                if ( _entries[ i ].Target == target ) {
                    return i;
                }
            }

            return -1;
        }

        private int FindAction( int entryIdx, int tag )
        {
            var entry = _entries[ entryIdx ];
            for ( int i = 0; i < entry.Actions.Count; i++ ) {
                // Returns only the first match, and every action left at the default tag
                // int.MaxValue shares that tag.
                if ( entry.Actions[ i ].Tag == tag ) {
                    return i;
                }
            }

            return -1;
        }

        private int FindAction( int entryIdx, Action action )
        {
            var entry = _entries[ entryIdx ];
            for ( int i = 0; i < entry.Actions.Count; i++ ) {
                if ( entry.Actions[ i ] == action ) {
                    return i;
                }
            }

            return -1;
        }

        internal void AddAction( IActionTarget target, Action action )
        {
            Entry entry = null;

            int i = FindEntry( target );
            if ( i < 0 ) {
                entry = new Entry();
                entry.Target = target;
                _entries.Add( entry );
            } else {
                entry = _entries[ i ];
            }

            // The action is started as soon as it is added, so actions that read start values from
            // the target take them now rather than at the first Update.
            entry.Actions.Add( action );

            // set target at action
            action.Start( target );
        }

        internal void RemoveAction( IActionTarget target, int actionTag )
        {
            int entryIdx = FindEntry( target );
            if ( entryIdx < 0 ) {
                return;
            }

            int actionIdx = FindAction( entryIdx, actionTag );
            if ( actionIdx < 0 ) {
                return;
            }

            RemoveAction( entryIdx, actionIdx );
        }

        internal void RemoveAction( IActionTarget target, Action action )
        {
            int entryIdx = FindEntry( target );
            if ( entryIdx < 0 ) {
                return;
            }

            int actionIdx = FindAction( entryIdx, action );
            if ( actionIdx < 0 ) {
                return;
            }

            RemoveAction( entryIdx, actionIdx );
        }

        internal void RemoveTarget( IActionTarget target )
        {
            int entryIdx = FindEntry( target );
            if ( entryIdx < 0 ) {
                return;
            }

            // Every action is stopped before the list is cleared, so each one drops its reference
            // to the target.
            MutableList<Action> array = _entries[ entryIdx ].Actions;
            for ( int i = 0; i < array.Count; ++i ) {
                array[ i ].Stop();
            }
            array.Clear();

            _entries.RemoveAt( entryIdx );
        }

        private void RemoveAction( int entryIdx, int actionIdx )
        {
            var entry = _entries[ entryIdx ];

            Action action = entry.Actions[ actionIdx ];
            // Stop runs before the action is taken out of the list. If the entry is left empty it
            // is removed as well, so no entry stays around without actions.
            action.Stop();
            entry.Actions.RemoveAt( actionIdx );

            if ( entry.Actions.Count == 0 ) {
                entry.Clear();
                _entries.RemoveAt( entryIdx );
            }
        }

        public void Update( float dt )
        {
            // No items, nothing to do.
            if ( _entries.Count == 0 ) {
                return;
            }

            Entry entry = null;
            Action command = null;

            _entries.BeginEnum();
            while ( _entries.NextItem( out entry ) ) {
                // BeginEnum resets the list's single cursor. During the walk, RemoveAt adjusts
                // that cursor so that removing the current action does not skip the next one.
                entry.Actions.BeginEnum();
                while ( entry.Actions.NextItem( out command ) ) {
                    command.Step( dt );
                    if ( command.isDone ) {
                        // If the action was already removed during its own Step, for example by a
                        // callback, the lookup finds nothing and this call returns without doing
                        // anything.
                        RemoveAction( entry.Target, command );
                    }
                }
                // If the entry was removed, its list was cleared already, so this only resets the
                // cursor of an empty list.
                entry.Actions.EndEnum();
            }

            _entries.EndEnum();
        }
    }
}
