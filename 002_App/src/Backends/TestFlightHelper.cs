/*
 * All three methods have empty bodies, so calling them has no effect.
 */
using UnityEngine;

namespace Backends
{
    public static class TestFlightHelper
    {
        public static void Initialize()
        {
        }

        public static void TakeOff2()
        {
        }

        public static void PassCheckpoint2(string str)
        {
        }
    }
}
