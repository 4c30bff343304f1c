// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds ..., AsyncOperation): state read by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new();
        internal IEnumerator root;
        internal object wait;
        internal int waitFrame;
        internal float until;
        internal bool done;
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction
    {
        /// <summary>
        /// Unity's CustomYieldInstruction also implements IEnumerator, whose MoveNext returns
        /// keepWaiting; this one offers only keepWaiting.
        /// </summary>
        public abstract bool keepWaiting { get; }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;
        public virtual bool isDone => done;
        public virtual float progress => done ? 1f : prog;
        internal void Complete()
        {
            done = true;
            prog = 1f;
        }
    }
}
