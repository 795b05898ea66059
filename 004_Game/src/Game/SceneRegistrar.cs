/*
 * Forwards lightmap application to LocationData only when a light mode is set and the location uid
 * is non-empty.
 */
using UnityEngine;
#pragma warning disable 612
namespace Game
{
  public static class SceneRegistrar
  {
    public static void ApplyLightmaps (string sceneName, LightMode lightMode, string locationUid)
    {
      if (lightMode == LightMode.Undefined || string.IsNullOrEmpty (locationUid))
      {
        return;
      }
      LocationData.ApplyLightmaps (sceneName, lightMode, locationUid);
    }
  }
}
#pragma warning restore 612
