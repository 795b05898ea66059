/*
 * Plain data holder for a counter's current, maximum and bonus amounts.
 */
using UnityEngine;

namespace Serialization
{
    public class CounterSet
    {
        public int CurrentAmount;
        public int MaximumAmount;
        public int BonusAmount;
    }
}
