/*
 * Custom coroutine system driven by Unity's update loops. A CoroutineRunner keeps a stack of
 * IEnumerator<CoroutineYield>, so nested routines run inside one runner. Each CoroutineYield that
 * a routine returns tells Step what to wait for, and the runner records that wait in its fields.
 * On each registered runner, HACoroutineUpdater components call ResumeOnUpdate every Update and
 * TickFixed every FixedUpdate, and these calls advance the runner once its wait is met. A
 * WaitForComplete wait is resumed only by an explicit ResumeWhen call. The file also declares
 * attribute classes that only store their constructor arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;

namespace Core
{
    public class CoroutineRunner
    {
        /// <summary>
        /// Updater for ordinary runners. It is not marked DontDestroyOnLoad, so it goes away with
        /// its scene, and GetUpdater then creates a new one.
        /// </summary>
        private static HACoroutineUpdater sceneUpdater;
        private static HACoroutineUpdater constantUpdater;
        private HACoroutineUpdater updater;
        /// <summary>
        /// Step sets these from the last yielded value after ClearWaits has reset them, so at most
        /// one kind of wait is active at a time.
        /// </summary>
        private bool waitForUpdate;
        private bool waitForFixedUpdate;
        private bool waitForSeconds;
        private float secondsLeft;
        private bool waitForComplete;
        private object completeTarget;
        private CoroutineRunner[] waitForRunners;
        /// <summary>
        /// The top entry is the routine now running. A Subcoroutine yield pushes onto the stack,
        /// and an exhausted routine is popped so that its parent continues.
        /// </summary>
        private readonly Stack<IEnumerator<CoroutineYield>> stack = new Stack<IEnumerator<CoroutineYield>>();

        /// <summary>
        /// Holds the runners whose routine is inside MoveNext right now. It is a stack so that a
        /// routine which steps another runner synchronously still reports the correct current
        /// runner.
        /// </summary>
        private static readonly Stack<CoroutineRunner> executing = new Stack<CoroutineRunner>();

        /// <summary>
        /// Lets code inside a routine find its own runner; returns null outside any MoveNext.
        /// </summary>
        public static CoroutineRunner GetCurrent
        {
            get { return executing.Count <= 0 ? null : executing.Peek(); }
        }

        public bool IsDone { get; private set; }

        public bool IsRunning { get; private set; }

        public static IEnumerator<CoroutineYield> CreateDelay(float seconds)
        {
            yield return CoroutineYield.ForSeconds(seconds);
        }

        private static HACoroutineUpdater GetUpdater()
        {
            // Unity's overloaded null check is also true for a destroyed object, as after a scene
            // change, so a fresh updater is created then.
            if (sceneUpdater == null)
            {
                sceneUpdater = new GameObject("HACoroutineUpdater").AddComponent<HACoroutineUpdater>();
            }
            return sceneUpdater;
        }

        private static HACoroutineUpdater GetConstantUpdater()
        {
            if (constantUpdater == null)
            {
                constantUpdater = new GameObject("ConstantHACoroutineUpdater").AddComponent<HACoroutineUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(constantUpdater.gameObject);
            }
            return constantUpdater;
        }

        /// <summary>
        /// Advances to the next yield and records the wait. Exhausted routines are popped until one
        /// moves or the stack is empty, and an empty stack finishes the runner. For example, if a
        /// parent yielded ForCoroutine(child), the child's end pops the child, and the parent's
        /// MoveNext runs in the same call.
        /// </summary>
        private void Step()
        {
            while (true)
            {
                if (this.stack.Count == 0)
                {
                    this.Finish();
                    return;
                }
                // The push happens only around MoveNext, so GetCurrent is valid while the routine
                // body runs.
                executing.Push(this);
                bool moved = this.stack.Peek().MoveNext();
                executing.Pop();
                if (moved)
                {
                    break;
                }
                this.stack.Pop();
            }

            CoroutineYield value = this.stack.Peek().Current;
            this.ClearWaits();
            switch (value.Mode)
            {
                case HAValueMode.WaitForSeconds:
                    this.waitForSeconds = true;
                    this.secondsLeft = value.Seconds;
                    break;
                case HAValueMode.WaitForUpdate:
                    this.waitForUpdate = true;
                    break;
                case HAValueMode.WaitForFixedUpdate:
                    this.waitForFixedUpdate = true;
                    break;
                // The child runs at once, within this Step, up to its own first yield.
                case HAValueMode.Subcoroutine:
                    this.stack.Push(value.Enumerator);
                    this.Step();
                    break;
                case HAValueMode.WaitForComplete:
                    this.waitForComplete = true;
                    this.completeTarget = value.Target;
                    break;
                // No flag is needed here, because TickFixed polls waitForRunners whenever it is
                // non-null.
                case HAValueMode.WaitForEnd:
                    this.waitForRunners = value.Targets;
                    break;
                // Discards every routine on the stack, parents included, so control never returns
                // to the routine that yielded the GoTo.
                case HAValueMode.GoTo:
                    this.stack.Clear();
                    this.stack.Push(value.Enumerator);
                    this.Step();
                    break;
            }
        }

        /// <summary>
        /// Runs the routine synchronously up to its first yield before registering, so a routine
        /// that never yields finishes here and is never registered. IsRunning is never reset, so a
        /// runner can be started only once. A second call throws, or with throwIfRunning false it
        /// returns the runner unchanged.
        /// </summary>
        public CoroutineRunner Start(IEnumerator<CoroutineYield> routine, bool throwIfRunning = true, bool persistent = false)
        {
            if (this.IsRunning)
            {
                if (throwIfRunning)
                {
                    throw new Exception("Only one execution allowed");
                }
                return this;
            }
            this.IsRunning = true;
            // A runner that was finished before it was started stays done and runs nothing.
            if (!this.IsDone)
            {
                this.stack.Push(routine);
                this.Step();
                // The updater is chosen only after the first Step, so a Finish during that step
                // has no updater to unregister from.
                this.updater = !persistent ? GetUpdater() : GetConstantUpdater();
                if (!this.IsDone)
                {
                    this.updater.Register(this);
                }
            }
            return this;
        }

        /// <summary>
        /// Clears every wait and unregisters, so nothing advances the routine again. Repeated calls
        /// do nothing.
        /// </summary>
        public void Finish()
        {
            if (!this.IsDone)
            {
                this.IsDone = true;
                this.ClearWaits();
                if (this.updater != null)
                {
                    this.updater.Unregister(this);
                }
            }
        }

        /// <summary>
        /// Resumes only a runner that is waiting on ForComplete with this very object, compared by
        /// reference. Any other object, or a runner that is not in that wait, is ignored.
        /// </summary>
        public void ResumeWhen(object target)
        {
            if (this.waitForComplete && this.completeTarget == target)
            {
                this.waitForComplete = false;
                this.completeTarget = null;
                this.Step();
            }
        }

        private void ClearWaits()
        {
            this.waitForUpdate = false;
            this.waitForFixedUpdate = false;
            this.waitForSeconds = false;
            this.secondsLeft = 0f;
            this.waitForComplete = false;
            this.completeTarget = null;
            this.waitForRunners = null;
        }

        public void ResumeOnUpdate()
        {
            if (this.waitForUpdate)
            {
                this.waitForUpdate = false;
                this.Step();
            }
        }

        /// <summary>
        /// Only one kind of wait is checked per call. Seconds count down by Time.fixedDeltaTime:
        /// with a 0.02 step, ForSeconds(0.05) leaves 0.03, then 0.01, then -0.01, and resumes on
        /// the third tick. ForSeconds(0) still waits one tick.
        /// </summary>
        public void TickFixed()
        {
            if (this.waitForFixedUpdate)
            {
                this.waitForFixedUpdate = false;
                this.Step();
            }
            else if (this.waitForSeconds)
            {
                this.secondsLeft -= Time.fixedDeltaTime;
                if (this.secondsLeft <= 0f)
                {
                    this.waitForSeconds = false;
                    this.secondsLeft = 0f;
                    this.Step();
                }
            }
            else if (this.waitForRunners != null)
            {
                // An empty ForAll array counts as all done, so the runner resumes on the next
                // fixed tick.
                bool allDone = true;
                for (int i = 0; i < this.waitForRunners.Length; i++)
                {
                    if (!this.waitForRunners[i].IsDone)
                    {
                        allDone = false;
                        break;
                    }
                }
                if (allDone)
                {
                    this.waitForRunners = null;
                    this.Step();
                }
            }
        }

        public void ResumeOnUpdateWait()
        {
            if (this.waitForUpdate)
            {
                this.waitForUpdate = false;
                this.Step();
            }
        }

        public void ResumeOnFixedUpdate()
        {
            if (this.waitForFixedUpdate)
            {
                this.waitForFixedUpdate = false;
                this.Step();
            }
        }

        public void ResumeAfterSeconds()
        {
            if (this.waitForSeconds)
            {
                this.waitForSeconds = false;
                this.secondsLeft = 0f;
                this.Step();
            }
        }

        /// <summary>
        /// Returns true for an empty sequence.
        /// </summary>
        public static bool AllDone(IEnumerable<CoroutineRunner> runners)
        {
            foreach (CoroutineRunner runner in runners)
            {
                if (!runner.IsDone)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

public class HACoroutineUpdater : MonoBehaviour
{
    private readonly ResizableList<CoroutineRunner> runningCoroutines = new ResizableList<CoroutineRunner>();
    private readonly ResizableList<CoroutineRunner> coroutinesQueue = new ResizableList<CoroutineRunner>();
    
    /// <summary>
    /// Loops over a copy, because a runner that finishes during Step unregisters itself from
    /// runningCoroutines, and a runner it starts may register, while the loop runs.
    /// </summary>
    protected void Update()
    {
        this.coroutinesQueue.ClearItems();
        for(int i=0;i<this.runningCoroutines.count;i++) this.coroutinesQueue.Add(this.runningCoroutines[i]);
        
        for(int i=0;i<this.coroutinesQueue.count;i++) this.coroutinesQueue[i].ResumeOnUpdate();
    }
    
    protected void FixedUpdate()
    {
        this.coroutinesQueue.ClearItems();
        for(int i=0;i<this.runningCoroutines.count;i++) this.coroutinesQueue.Add(this.runningCoroutines[i]);
        
        for(int i=0;i<this.coroutinesQueue.count;i++) this.coroutinesQueue[i].TickFixed();
    }

    public void Register(CoroutineRunner coroutine)
    {
        // Registering the same runner twice adds it only once.
        if(!this.runningCoroutines.Contains(coroutine)) this.runningCoroutines.Add(coroutine);
    }

    public void Unregister(CoroutineRunner coroutine)
    {
        this.runningCoroutines.RemoveUnordered(coroutine);
    }
}

namespace Core
{
    /// <summary>
    /// Value a routine yields to tell its runner what to wait for; Step reads only the field that
    /// matches Mode.
    /// </summary>
    public class CoroutineYield
    {
        public readonly HAValueMode Mode;

        public float Seconds;
        public IEnumerator<CoroutineYield> Enumerator;
        public object Target;
        public CoroutineRunner[] Targets;

        public CoroutineYield(HAValueMode mode)
        {
            this.Mode = mode;
        }

        /// <summary>
        /// Shared instances that carry no data beyond Mode, so every yield of this kind can reuse
        /// one object.
        /// </summary>
        public readonly static CoroutineYield WaitForUpdate = new CoroutineYield(HAValueMode.WaitForUpdate);
        public readonly static CoroutineYield WaitForFixedUpdate = new CoroutineYield(HAValueMode.WaitForFixedUpdate);

        public static CoroutineYield ForSeconds(float seconds)
        {
            return new CoroutineYield(HAValueMode.WaitForSeconds){ Seconds = seconds };
        }

        public static CoroutineYield ForCoroutine(IEnumerator<CoroutineYield> coroutine)
        {
            return new CoroutineYield(HAValueMode.Subcoroutine){ Enumerator = coroutine };
        }

        public static CoroutineYield ForComplete(object waitFor)
        {
            return new CoroutineYield(HAValueMode.WaitForComplete){ Target = waitFor };
        }

        /// <summary>
        /// The runner resumes after a fixed tick on which every listed runner reports IsDone.
        /// </summary>
        public static CoroutineYield ForAll(params CoroutineRunner[] coroutines)
        {
            return new CoroutineYield(HAValueMode.WaitForEnd){ Targets = coroutines };
        }

        public static CoroutineYield GoTo(IEnumerator<CoroutineYield> coroutine)
        {
            return new CoroutineYield(HAValueMode.GoTo){ Enumerator = coroutine };
        }
    };

    #region Attributtes
    public class AtlasAttribute : PropertyAttribute
    {
        string _AtlasType;
        public string AtlasType 
        {
            get { return _AtlasType; }
            set { _AtlasType = value; }
        }

        public AtlasAttribute(string atlasType)
        {
            this.AtlasType = atlasType;
        }
    }

    public class ComponentTypeAttribute : PropertyAttribute
    {
        public Type componentType;

        public ComponentTypeAttribute(Type type)
        {
            this.componentType = type;
        }
    }

    public class TypeFilterAttribute : PropertyAttribute
    {
        private Type _attributeType;

        public TypeFilterAttribute(Type type)
        {
            this._attributeType = type;
        }

        #region ------------- Properties -------------
        public Type GetFilterType
        {
            get { return this._attributeType; }
            private set { this._attributeType = value; }
        }
        #endregion
    }

    public class ToggleAttribute : PropertyAttribute
    {
        private bool _preloadOnDestroy;

        public ToggleAttribute(bool preloadOnDestroy = false)
        {
            this.GetFlag = preloadOnDestroy;
        }

        #region ------------- Properties -------------
        public bool GetFlag
        {
            get { return this._preloadOnDestroy; }
            private set { this._preloadOnDestroy = value; }
        }
        #endregion
    }

    /// <summary>
    /// Class-level attribute with three flags. The parameterless form sets GetAllowInherit to true
    /// and the other two to false. The three-argument form maps invokeOne, invokeManySeconds and
    /// invokeManyFrames to GetAllowInherit, GetAllowMultipleUse and GetAllowDerivedUse, in that
    /// order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum,
        Inherited = false, AllowMultiple = false)]
    public class UsageFlagsAttribute : Attribute
    {
        private bool _invokeOne;
        private bool _invokeManySeconds;
        private bool _invokeManyFrames;

        public UsageFlagsAttribute()
        {
            GetAllowInherit = true;
            GetAllowMultipleUse = false;
            GetAllowDerivedUse = false;
        }

        public UsageFlagsAttribute(bool invokeOne, bool invokeManySeconds, bool invokeManyFrames)
        {
            GetAllowInherit = invokeOne;
            GetAllowMultipleUse = invokeManySeconds;
            GetAllowDerivedUse = invokeManyFrames;
        }
        #region ------------- Properties -------------
        public bool GetAllowInherit
        {
            get { return this._invokeOne; }
            private set { this._invokeOne = value; }
        }

        public bool GetAllowMultipleUse
        {
            get { return this._invokeManySeconds; }
            private set { this._invokeManySeconds = value; }
        }

        public bool GetAllowDerivedUse
        {
            get { return this._invokeManyFrames; }
            private set { this._invokeManyFrames = value; }
        }
        #endregion
    }
    #endregion
}
