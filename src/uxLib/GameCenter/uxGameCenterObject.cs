/*
 * Base for collection items: a fixed Id plus a subclass-defined Synchronized flag.
 */
using UnityEngine;

namespace uxLib.GameCenter
{
    public abstract class uxGameCenterObject
    {
        public readonly string Id;

        public abstract bool Synchronized { get; }
        
        public uxGameCenterObject(string id)
        {
            Id = id;
        }
    }
}
