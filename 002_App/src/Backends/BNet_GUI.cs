/*
 * ProtectedInt keeps an int next to a check copy that is XORed with a random non-zero key. Every
 * read through GetValue recomputes the XOR and calls TamperHandler when the two disagree, which
 * logs the event, writes a debug line and quits the application. Operators and conversions build
 * new instances, each with its own fresh key.
 */
using UnityEngine;

namespace Backends
{
    public struct ProtectedInt
    {
        int __eq;
        int _mValue;

        /// <summary>
        /// Zero means no key yet, as in a default-constructed struct, and then the check in engine
        /// is skipped.
        /// </summary>
        int _mRandomHash;

        public ProtectedInt(int value)
        {
            _mRandomHash = 0;
            // The draw is repeated until it is non-zero, because a zero key would switch the check
            // off.
            while (_mRandomHash == 0)
            {
                _mRandomHash = Random.Range(int.MinValue, int.MaxValue);
            }

            _mValue = value;
            __eq = _mValue ^ _mRandomHash;
        }

        public int GetValue()
        {
            engine();
            return _mValue;
        }

        public void SetValue(int value)
        {
            Set(value);
        }

        public override string ToString()
        {
            return GetValue() + "";
        }

        void engine()
        {
            // A default struct has key 0 and _mValue 0, so it reads as 0 without a check until
            // SetValue gives it a key.
            if (_mRandomHash != 0) //Active check
            {
                if (__eq != (_mValue ^ _mRandomHash))
                {
                    TamperHandler.OnTamperDetected();
                }
            }
        }

        void Set(int value)
        {
            // This keeps an existing key and draws one only when the struct has none, so __eq is
            // recomputed against the same key.
            while (_mRandomHash == 0)
            {
                _mRandomHash = Random.Range(int.MinValue, int.MaxValue);
            }

            _mValue = value;
            __eq = _mValue ^ _mRandomHash;
        }
        
        public static ProtectedInt operator +(ProtectedInt a, ProtectedInt b)
        {
            return new ProtectedInt(a.GetValue() + b.GetValue());
        }

        public static ProtectedInt operator +(ProtectedInt a, int b)
        {
            return new ProtectedInt(a.GetValue() + b);
        }

        public static ProtectedInt operator ++(ProtectedInt a)
        {
            return new ProtectedInt(a.GetValue() + 1);
        }
        
        public static implicit operator ProtectedInt (int value)
        {
            return new ProtectedInt(value);
        }

        public static implicit operator int (ProtectedInt value)
        {
            return value.GetValue();
        }
    }

    internal static class TamperHandler
    {
        public static void OnTamperDetected()
        {
            global::Core.AnalyticsService.LogMemoryCheat();
            global::App.DebugLog.LogDebug("Memory changed");
            Application.Quit();
        }
    }
}
