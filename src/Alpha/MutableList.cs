/*
 * A List that carries one enumeration cursor, so items can be walked with BeginEnum, NextItem and
 * EndEnum while items are being removed. RemoveAt at or before the cursor steps the cursor back.
 * For example, with the cursor at 2, removing index 2 makes the next NextItem return the item that
 * was at index 3.
 */
using System.Collections.Generic;

namespace Alpha
{
    internal class MutableList<T> : List<T>
    {
        private int _currentIndex = -1;

        public MutableList() : base()
        {
        }

        public void BeginEnum()
        {
            _currentIndex = -1;
        }

        public bool NextItem( out T item )
        {
            // Count is read again on each call, so items added during a walk are visited too.
            if ( ++_currentIndex >= Count ) {
                item = default( T );
                return false;
            }

            item = this[ _currentIndex ];
            return true;
        }

        public void EndEnum()
        {
            _currentIndex = -1;
        }

        /// <summary>
        /// These methods hide the List methods rather than override them, so calls made through a
        /// List&lt;T&gt; reference skip the cursor adjustment.
        /// </summary>
        public new void Remove( T item )
        {
            var index = IndexOf( item );
            if ( index >= 0 ) {
                RemoveAt( index );
            }
        }

        public new void RemoveAt( int index )
        {
            base.RemoveAt( index );
            if ( index <= _currentIndex ) {
                --_currentIndex;
            }
        }

        public new void Clear()
        {
            _currentIndex = -1;
            base.Clear();
        }
    }
}
