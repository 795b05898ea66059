/*
 * Holds a per-device check and two small notifier classes. The device check compares the running
 * device model against a fixed set once and caches the answer. Each notifier stores default
 * arguments and one handler, set through chainable calls. Each emit call replaces one argument for
 * that call only and passes an integer trigger naming the position that was supplied.
 */
using System;
using System.Collections.Generic;

namespace Core {
    public static class DeviceModelFilter {

        static readonly HashSet<string> mDevicesWithInvertedCull = new HashSet<string> {
            "asus K00C",
            "asus Nexus 7",
        };

        private static bool? mUseInvertedCull;

        public static bool IsSupportedDevice() {
            // The answer is computed on the first call and cached; it is true when the device
            // model is not in the set.
            if (!mUseInvertedCull.HasValue) {
                mUseInvertedCull = !mDevicesWithInvertedCull.Contains(UnityEngine.SystemInfo.deviceModel);
            }
            return mUseInvertedCull.Value;
        }

    }

    public class Notifier3<T0, A1, A2> {
        /// <summary>
        /// trigger is the zero-based position of the argument passed at emit time; the other
        /// arguments come from WithArgs.
        /// </summary>
        public delegate void Handler3(Notifier3<T0, A1, A2> sender, int trigger, T0 arg0, A1 arg1, A2 arg2);

        T0 mArg0;
        A1 mArg1;
        A2 mArg2;
        Handler3 mHandler;

        public Notifier3() {}

        public static Notifier3<T0, A1, A2> Create(T0 arg0, A1 arg1, A2 arg2, Handler3 handler) {
            var instance = new Notifier3<T0, A1, A2>();
            return instance.WithHandler(handler).WithArgs(arg0, arg1, arg2);
        }

        public Notifier3<T0, A1, A2> WithHandler(Handler3 handler) {
            mHandler = handler;
            return this;
        }

        public Notifier3<T0, A1, A2> WithArgs(T0 arg0, A1 arg1, A2 arg2) {
            mArg0 = arg0;
            mArg1 = arg1;
            mArg2 = arg2;
            return this;
        }

        /// <summary>
        /// Emit supplies arg2 with trigger 2. The stored arguments are left unchanged, and nothing
        /// happens when no handler is set.
        /// </summary>
        public void Emit(A2 arg2) {
            if (mHandler != null) mHandler(this, 2, mArg0, mArg1, arg2);
        }

        public void Emit3(A1 arg1) {
            if (mHandler != null) mHandler(this, 1, mArg0, arg1, mArg2);
        }

        public void Emit2(T0 arg0) {
            if (mHandler != null) mHandler(this, 0, arg0, mArg1, mArg2);
        }
    }

    public class Notifier2<T0, A1> {
        public delegate void Handler2(Notifier2<T0, A1> sender, int trigger, T0 arg0, A1 arg1);

        T0 mArg0;
        A1 mArg1;
        Handler2 mHandler;

        public Notifier2() {}

        public static Notifier2<T0, A1> Create(T0 arg0, A1 arg1, Handler2 handler) {
            var instance = new Notifier2<T0, A1>();
            return instance.WithHandler(handler).WithArgs(arg0, arg1);
        }

        public Notifier2<T0, A1> WithHandler(Handler2 handler) {
            mHandler = handler;
            return this;
        }

        public Notifier2<T0, A1> WithArgs(T0 arg0, A1 arg1) {
            mArg0 = arg0;
            mArg1 = arg1;
            return this;
        }

        /// <summary>
        /// Emit2 supplies arg1 with trigger 1, and Emit supplies arg0 with trigger 0.
        /// </summary>
        public void Emit2(A1 arg1) {
            if (mHandler != null) mHandler(this, 1, mArg0, arg1);
        }

        public void Emit(T0 arg0) {
            if (mHandler != null) mHandler(this, 0, arg0, mArg1);
        }
    }

}
