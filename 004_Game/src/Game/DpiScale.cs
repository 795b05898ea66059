/*
 * Extension methods that multiply a number or vector by the scale of the DPI bucket selected in
 * DpiAssets; the first call also triggers bucket selection.
 */
using UnityEngine;
using Game;

namespace Game
{
  /// <summary>
  /// Resolution atlases helper.
  /// </summary>
  public static class DpiScale
  {
    public static int Scale(this int value)
    {
      // The cast truncates toward zero, so at scale 1.5 the value 5 becomes 7.
      return (int)(DpiAssets.CurrentScale() * value);
    }

    public static float Scale(this float value)
    {
      return DpiAssets.CurrentScale() * value;
    }

    public static Vector2 Scale(this Vector2 value)
    {
      return value * DpiAssets.CurrentScale();
    }

    public static Vector3 Scale(this Vector3 value)
    {
      return value * DpiAssets.CurrentScale();
    }

    public static Vector4 Scale(this Vector4 value)
    {
      return value * DpiAssets.CurrentScale();
    }
  }
}
