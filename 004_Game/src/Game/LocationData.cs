/*
 * Loads level assets through BundleLoader from LocationData/<current level name>/, falling back to
 * LocationData/shared/, and applies them to the scene. This covers lightmaps, light probes,
 * cubemap material copies, skyboxes, setup data and nav grids. The two-argument loaders always
 * pass required = true to BundleLoader; the three-argument ones pass the caller's flag. The static
 * cachedSetup field keeps the last parsed setup, keyed by its id.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Game
{
	public class LocationData
	{
		private static LocationSetupData cachedSetup;

		public LocationData()
			: base()
		{ }

		/// <summary>
		/// Both the level lookup and the shared lookup pass required = true.
		/// </summary>
		public static T LoadAsset<T>(string name) where T : UnityEngine.Object
		{
			T result = LocationData.LoadLocationAsset<T>(name);
	
			if (result == null)
			{
				result = LocationData.LoadSharedAsset<T>(name);
			}
		
			return result;
		}

		/// <summary>
		/// The level lookup is never required; only the shared fallback uses the caller's flag.
		/// </summary>
		public static T LoadAssetWithFallback<T>(string name, bool required) where T : UnityEngine.Object
		{
			T result = LocationData.LoadLocationAsset<T>(name, false);

			if (result == null)
			{
				result = LocationData.LoadSharedAsset<T>(name, required);
			}

			return result;
		}

		private static T LoadLocationAsset<T>(string name) where T : UnityEngine.Object
		{
			return LocationData.LoadFromFolder<T>(LevelLoader.GetLevelName(), name);
		}

		private static T LoadSharedAsset<T>(string name) where T : UnityEngine.Object
		{
			return LocationData.LoadFromFolder<T>("shared", name);
		}

		private static T LoadLocationAsset<T>(string name, bool required) where T : UnityEngine.Object
		{
			return LocationData.LoadFromFolder<T>(LevelLoader.GetLevelName(), name, required);
		}

		private static T LoadSharedAsset<T>(string name, bool required) where T : UnityEngine.Object
		{
			return LocationData.LoadFromFolder<T>("shared", name, required);
		}

		private static T LoadFromFolder<T>(string folder, string name) where T : UnityEngine.Object
		{
			return BundleLoader.Load<T>("LocationData/" + folder + "/" + name, true);
		}

		private static T LoadFromFolder<T>(string folder, string name, bool required) where T : UnityEngine.Object
		{
			return BundleLoader.Load<T>("LocationData/" + folder + "/" + name, required);
		}

		/// <summary>
		/// Asset names follow the pattern "lm-&lt;mode in lower
		/// case&gt;-&lt;variant&gt;-&lt;index&gt;". Example: room_default_light, variant "a", index
		/// 2 gives "lm-room_default_light-a-2".
		/// </summary>
		private static Texture2D LoadLightmap(string folder, LightMode mode, string variant, int index)
		{
			return LocationData.LoadFromFolder<Texture2D>(folder, "lm-" + mode.ToString().ToLowerInvariant() + "-" + variant + "-" + index);
		}

		private static LightProbes LoadLightProbes(string folder, LightMode mode, string variant)
		{
			string name = "lp-" + mode.ToString().ToLowerInvariant() + "-" + variant;
			return LocationData.LoadFromFolder<LightProbes>(folder, name);
		}

		/// <summary>
		/// Keeps the number of lightmap slots already in LightmapSettings and fills each with a
		/// loaded texture. Only lightmapFar is set on each entry.
		/// </summary>
		public static void ApplyLightmaps(string folder, LightMode mode, string variant)
		{
			int count = LightmapSettings.lightmaps.Length;
			LightmapData[] lightmaps = new LightmapData[count];

			for (int index = 0; index < count; index++)
			{
				lightmaps[index] = new LightmapData
				{
					lightmapFar = LocationData.LoadLightmap(folder, mode, variant, index)
				};
			}

			LightmapSettings.lightmaps = lightmaps;
			LightProbes lightProbes = LocationData.LoadLightProbes(folder, mode, variant);

			// Existing light probes are replaced only when a probe asset is found.
			if (lightProbes != null)
			{
				LightmapSettings.lightProbes = lightProbes;
			}
			else
			{
				UnityEngine.Debug.Log("Lightprobes for scene " + LevelLoader.GetLevelName() + " not found loaded");
			}
		}

		public static Texture LoadCubemap(LightMode mode, string variant)
		{
			Texture texture = null;

			// The default mode skips the level and shared lookups and always uses the default
			// cubemap.
			if (mode != LightMode.room_default_light)
			{
				string name = mode.ToString().ToLowerInvariant() + "-" + variant + "_cubemap";
				texture = LocationData.LoadAssetWithFallback<Texture>(name, false);
			}

			if (texture == null)
			{
				texture = BundleLoader.Load<Texture>("Textures/default_cubemap");
			}

			return texture;
		}

		public static void ApplyCubemap(LightMode mode, string variant)
		{
			Texture texture = LocationData.LoadCubemap(mode, variant);
			
			if (texture == null)
			{
				return;
			}

			// Maps each original shared material to a single copy, so renderers that shared a
			// material still share its copy. The original materials are left unchanged.
			Dictionary<Material, Material> dictionary = new Dictionary<Material, Material>();
			Renderer[] renderers = (Renderer[])UnityEngine.Object.FindObjectsOfType(typeof(Renderer));
			
			foreach (Renderer renderer in renderers)
			{
				Material[] materials = new Material[renderer.sharedMaterials.Length];
				
				for (int i = 0; i < materials.Length; i++)
				{
					Material material = renderer.sharedMaterials[i];

					// A null slot is logged and left null in the new array, so the renderer keeps
					// an empty material slot.
					if (material == null)
					{
						UnityEngine.Debug.LogError("Error! LocationData:SetCubemap(" + mode + "," + variant + ") sharedmaterial=null (" + renderer.name + ")");
						continue;
					}

					if (material.HasProperty("_GlobalCubemap"))
					{
						if (!dictionary.ContainsKey(material))
						{
							Material copy = new Material(material);
							// Each call copies the current shared materials, so calling again
							// copies the copies and appends the suffix once more.
							copy.name = material.name + " /CUBEMAP/";
							copy.SetTexture("_GlobalCubemap", texture);
							dictionary[material] = copy;
						}
						materials[i] = dictionary[material];
					}
					else
					{
						materials[i] = material;
					}
				}

				renderer.sharedMaterials = materials;
			}
		}

		public static LocationSetupData LoadSetup(string setupId)
		{
			// Reloads only when the id differs from the cached one. The cache is cleared first, so
			// a failed load returns null and the next call tries again.
			if (cachedSetup == null || cachedSetup.Id != setupId)
			{
				cachedSetup = null;
				TextAsset textAsset = LocationData.LoadLocationAsset<TextAsset>("setup." + setupId, true);
				if (textAsset != null)
				{
					cachedSetup = LocationSetupData.Load(setupId, textAsset.bytes);
				}
			}

			return cachedSetup;
		}

		public static Material LoadSkybox(LightMode mode)
		{
			// Returns null for the default mode without loading anything.
			return mode == LightMode.room_default_light ? null : LocationData.LoadAssetWithFallback<Material>(mode.ToString().ToLowerInvariant() + "_skybox", false);
		}

		public static byte[] LoadNavGrid(string setupId, int subset)
		{
			// The asset name is "navgrid.<setupId>.<subset>", for example "navgrid.s1.0". A
			// missing asset is logged, and the method returns null.
			TextAsset textAsset = LocationData.LoadLocationAsset<TextAsset>(string.Concat(new object[] { "navgrid.", setupId, ".", subset }), false);
			
			if (textAsset == null)
			{
				UnityEngine.Debug.LogError(string.Concat(new object[]
				{
					"Can't load nav data for setup=", 
					setupId, 
					" subset=", 
					subset
				}));
			}

			return (!(textAsset != null)) ? null : textAsset.bytes;
		}
	}
}
