/*
 * Stores items of one kind in a dictionary for lookup by id and in a list for lookup by position
 * in insertion order. Add is the only mutator and fills both, so Count and the two indexers stay
 * in step. Add is rejected after Game Center has started and on a duplicate id.
 */
using System;
using System.Collections.Generic;

namespace uxLib.GameCenter
{
    public abstract class uxGameCenterObjectsCollection<T> where T : uxGameCenterObject
	{
        internal protected uxGameCenterObjectsCollection()
		{
		}

        protected Dictionary<string, T> _dictionary = new Dictionary<string, T>();
        protected List<T> _list = new List<T>();

        public T Find(string id)
        {
            T obj = null;
            _dictionary.TryGetValue(id, out obj);
            return obj;
        }

        public void Add(T item)
        {
            if (uxGameCenter.Instance.IsStarted)
            {
                throw new System.InvalidOperationException
                    (string.Format("Failed to add item with id '{0}' because GameCenter is already started", item.Id));
            }

            var obj = Find(item.Id);

            if (obj != null)
            {
                throw new System.Exception(string.Format("Item with id '{0}' is already exists", item.Id));
            }

            _dictionary.Add(item.Id, item);
            _list.Add(item);
        }
        
        public int Count
        {
            get { return _dictionary.Count; }
        }

        public T this[int index]
        {
            get { return _list[index]; }
        }

        public T this[string id]
        {
            // Unlike Find, which returns null, this indexer throws when the id is absent.
            get { return _dictionary[id]; }
        }

        public T[] ToArray()
        {
            return _list.ToArray();
        }
    }
}
