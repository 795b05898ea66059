/*
 * Holds one shared linear congruential generator behind static helpers, so a given seed yields the
 * same sequence on every device. Each draw advances the state as state * 214013 + 2531011 modulo
 * 2^32 and scales the upper 16 bits into the requested range.
 */
using UnityEngine;

namespace App
{
  /// <summary>
  /// Простейший алгоритм для получения псевдо случайных чисел последовательный на всех устройствах
  /// </summary>
  public class RandomSource
  {
    /// <summary>
    /// Класс краткого доступа к псевдо случайным числам
    /// </summary>
    public class LinearCongruentialGenerator
    {
      #region interface property

      public uint GetState()
      {
        return _seed;
      }

      public void SetState(uint value)
      {
        _seed = value;
      }

      #endregion

      private uint _seed = 0;

      #region interface function

      public void Reseed(uint seed)
      {
        _seed = seed;
      }

      public float NextFloatInRange(float min, float max)
      {
        _seed = 214013 * _seed + 2531011;
        // state >> 16 lies in 0..65535, so dividing by 65535 gives a fraction from 0 to 1 that can
        // reach max exactly.
        return min + (float)(_seed >> 16) * (1f / 65535f) * (max - min);
      }

      #endregion
    }

    private static LinearCongruentialGenerator _generator = new LinearCongruentialGenerator();

    #region interface property

    public static int GetSeed()
    {
      // The int/uint casts keep the bits, so SetSeed(GetSeed()) restores the exact state.
      return (int)_generator.GetState();
    }

    public static void SetSeed(int value)
    {
      _generator.SetState((uint)value);
    }

    #endregion

    #region interface function

    public static int NextIntInRange(int min, int max)
    {
      // Rounds a float from [min, max - 1], so the result runs from min to max - 1 with the two
      // end values about half as likely. E.g. (0, 3) draws from [0, 2] and gives 0, 1 or 2.
      return Mathf.RoundToInt(NextFloatInRange(min, max - 1));
    }

    public static float NextFloatInRange(float min, float max)
    {
      return _generator.NextFloatInRange(min, max);
    }

    public static float NextUnitFloat()
    {
      return NextFloatInRange(0f, 1f);
    }

    #endregion
  }
}
