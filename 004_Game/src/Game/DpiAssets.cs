using System;
using UnityEngine;
using System.Linq;
using App;
using Game;

namespace Game
{
  /// <summary>
  /// Resolutions atlases.
  /// </summary>
  public static class DpiAssets
  {
    public const string MdpiTag = "mdpi";

    /// <summary>
    /// Describes resolution atlas.
    /// </summary>
    public struct DpiBucket
    {
      /// <summary>
      /// Minimal screen dpi for this atlas.
      /// </summary>
      public float MinDpi;
      /// <summary>
      /// If native screen resolution width smaller than described value,
      /// this atlas will be rejected. 
      /// </summary>
      public float Width;
      /// <summary>
      /// If native screen resolution height smaller than described value,
      /// this atlas will be rejected. 
      /// </summary>
      public float Height;
      /// <summary>
      /// Atlas name = atlas folder name
      /// </summary>
      public string Name;
      /// <summary>
      /// Scale factor for interface's size and spaces 
      /// </summary>
      public float Scale;

      public string BucketPath()
      {
        return "ByDPI/" + Name;
      }
    };

    static DpiBucket[] buckets;

    /// <summary>
    /// Current atlas.
    /// </summary>
    static DpiBucket selected;
    static DpiBucket defaultBucket;
    
    public static T LoadComponent<T>(string name, bool useAsBundle = false) where T : Component
    {
      var prefab = DpiAssets.LoadAsset<GameObject>(name, useAsBundle);

      return prefab != null ? prefab.GetComponent<T>() : null;
    }

    /// <summary>
    /// Gets the dpi atlas.
    /// </summary>
    /// <returns>The dpi atlas.</returns>
    /// <param name="name">Name.</param>
    public static T LoadAsset<T>(string name, bool useAsBundle = false) where T : UnityEngine.Object
    {
      if (buckets == null)
      {
        Init();
      }

      // Bundle assets always come from the mdpi set, whatever the screen; everything else uses the
      // bucket chosen for this device.
      DpiBucket current = useAsBundle ? DefaultBucket() : SelectedBucket();

      var result = BundleLoader.LoadOptional<T>(current.BucketPath() + "/" + name, false);
      // Falls back to a name suffixed with the bucket name, e.g. "button" in hdpi also tries
      // "ByDPI/hdpi/button.hdpi".
      if (result == null)
      {
        result = BundleLoader.LoadOptional<T>(current.BucketPath() + "/" + name + "." + current.Name, false);
      }

      return result;
    }

    /// <summary>
    /// Gets the current atlas scale factor.
    /// </summary>
    /// <returns>The current atlas scale factor.</returns>
    public static float CurrentScale()
    {
      if (buckets == null)
      {
        Init();
      }

      return SelectedBucket().Scale;
    }

    /// <summary>
    /// Gets all the defined resolution atlases.
    /// </summary>
    /// <returns>The all resolution atlases.</returns>
    public static DpiBucket[] AllBuckets()
    {
      if (buckets == null)
      {
        Init();
      }

      return buckets;
    }

    /// <summary>
    /// Gets current resolution atlas.
    /// </summary>
    public static DpiBucket SelectedBucket()
    {
      if (buckets == null)
      {
        Init();
      }

      return selected;
    }

    private static DpiBucket DefaultBucket()
    {
      if (buckets == null)
      {
        Init();
      }

      return defaultBucket;
    }

    /// <summary>
    /// Checks that resolution atlas exists.
    /// </summary>
    /// <returns><c>true</c>, if atlas exists, <c>false</c> otherwise.</returns>
    /// <param name="name">Atlas name.</param>
    public static bool HasBucket(string name)
    {
      // Rebuilds the table on every call, which also reruns the selection and its log line.
      Init();
      return buckets.Any(d => d.Name == name);
    }

    private static void Init()
    {
      buckets = new[]
      {
        new DpiBucket {
          MinDpi = 250.0f,
          Width = 1710f, 
          Height = 960f, 
          Name = "xhdpi",
          Scale = 2.0f
        },
        new DpiBucket {
          MinDpi = 170.0f,
          Width = 1280f,
          Height = 720f,
          Name = "hdpi",
          Scale = 1.5f,
        },
        new DpiBucket {
          MinDpi = 0f,
          Width = 853f,
          Height = 480f,
          Name = MdpiTag,
          Scale = 1.0f
        },
        new DpiBucket {
          MinDpi = float.NegativeInfinity,
          Width = float.NegativeInfinity,
          Height = float.NegativeInfinity,
          Name = "ldpi",
          Scale = 0.75f
        }
      };

      // Descending MinDpi, so the first match in the selection loop is the densest bucket the
      // screen supports and ldpi ends up last.
      Array.Sort(buckets, (r1, r2) => r2.MinDpi.CompareTo(r1.MinDpi));

      float scale = GameConfig.ResolutionMultiplier();
      // Out-of-range or NaN scale factors are treated as 1 so a bad setting cannot shrink or blow
      // up the interface.
      if (float.IsNaN(scale) || scale < 0.1f || scale > 10f)
      {
        scale = 1.0f;
      }

      float dpi = GameConfig.OverrideDpi();
      // A configured dpi outside 100..1024 is ignored in favour of the device dpi times the scale.
      if (float.IsNaN(dpi) || dpi < 100.0f || dpi > 1024.0f)
      {
        dpi = Screen.dpi * scale;
      }
      // If the device dpi is also unusable (Screen.dpi can be 0), NaN marks the dpi as unknown and
      // selection then goes by screen size alone.
      if (float.IsNaN(dpi) || dpi < 100.0f || dpi > 1024.0f)
      {
        dpi = float.NaN;
      }

      //real screen width and height (not real pixel resolution)
      float width = Screen.width * scale;
      float height = Screen.height * scale;

      // ldpi, with negative-infinity limits, matches any screen, so it is the result when no other
      // bucket fits.
      selected = buckets.Last();
      foreach(var bucket in buckets)
      {
        if (bucket.Name == MdpiTag)
        {
          defaultBucket = bucket;
          break;
        }
      }
      foreach (var bucket in buckets)
      {
        // Width and height already include the scale; with scale 1 a 1280x720 screen at 200 dpi
        // picks hdpi.
        if (float.IsNaN(dpi) || bucket.MinDpi <= dpi)
        {
          var correctWidth = bucket.Width <= width;
          var correctHeight = bucket.Height <= height;
          if (correctWidth && correctHeight)
          {
            selected = bucket;
            break;
          }
        }
      }
      Debug.Log("Dpi=" + dpi + ", width=" + width + ", height=" + height + 
        ", selected =" + selected.Name);
    }
  }
}
