// Stand-in for Unity's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction and AsyncOperation. Engine resumes coroutines once a frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal readonly List<IEnumerator> _stack = new List<IEnumerator>();
        internal object _wait;          // what the coroutine waits for; null: ready
        internal float _until;          // WaitForSeconds: game time to resume at
        internal int _frame;            // frame it last ran in
        internal bool _done;
        internal Coroutine() { }
    }
}
