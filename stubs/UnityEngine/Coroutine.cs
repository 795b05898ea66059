// Stand-in for Unity's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, AsyncOperation): a coroutine runs to its first yield at once, then the player loop resumes it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeTime;
        internal int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        // Runs the routine to its next yield that must wait.
        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = current;
                if (current is WaitForSeconds wait)
                {
                    resumeTime = Time.time + wait.seconds;
                }
                return;
            }
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
            foreach (Coroutine waiting in World.AllCoroutines())
            {
                if (waiting.waitFor == this)
                {
                    waiting.Step();
                }
            }
        }

        // Whether the routine may go on in the given phase of the current frame.
        internal bool Ready(World.Phase phase)
        {
            if (done)
            {
                return false;
            }
            switch (waitFor)
            {
                case WaitForEndOfFrame _:
                    return phase == World.Phase.EndOfFrame;
                case WaitForFixedUpdate _:
                    return phase == World.Phase.FixedUpdate;
                case WaitForSeconds _:
                    return phase == World.Phase.Update && Time.time >= resumeTime && steppedFrame < Time.frameCount;
                case Coroutine _:
                    return false;
                case AsyncOperation operation:
                    return phase == World.Phase.Update && operation.isDone;
                case WWW request:
                    return phase == World.Phase.Update && request.isDone;
                default:
                    return phase == World.Phase.Update && steppedFrame < Time.frameCount;
            }
        }
    }
}
