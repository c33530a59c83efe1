// Stand-in for Unity's coroutine yield values: YieldInstruction, CustomYieldInstruction, WaitForSeconds,
// WaitForEndOfFrame. The coroutine runner (Core) decides what each one waits for.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Waits while keepWaiting is true; like Unity's, it is also an IEnumerator that runs while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // Waits the given seconds of game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
