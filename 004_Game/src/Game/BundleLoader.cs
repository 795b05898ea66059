/*
 * Loads assets by relative name from the Resources Bundles folder and logs an error for a missing
 * asset unless told not to; both wrappers call the two-argument Load.
 */
using System;
using UnityEngine;
using System.Linq;
using Game;

namespace Game
{
  public static class BundleLoader
  {
    public const string BundleRoot = "Assets/Resources/Bundles";
    public const string LoadscreenName = "Loadscreen/loadscreen";
    public const string LoadscreenPath = "Assets/Resources/Bundles/Loadscreen/loadscreen";

    public static T Load<T>(string name, bool logNotFound = true) where T : UnityEngine.Object
    {
      // Resources paths are relative to a Resources folder, so "Bundles/" + name resolves under
      // Assets/Resources/Bundles; the name carries no file extension.
      T t = Resources.Load<T>("Bundles/" + name);
      if( t == null && logNotFound )
      {
        Debug.LogError("Can't load asset \"" + name + "\" from resources");
      }
      return t;
    }

    public static T LoadOptional<T>(string name, bool logNotFound) where T : UnityEngine.Object
    {
	  return BundleLoader.Load<T>(name, logNotFound);
    }

    public static T Load<T>(string name) where T : UnityEngine.Object
    {
      return BundleLoader.Load<T>(name, true);
    }
  }
}
