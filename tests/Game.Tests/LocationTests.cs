/*
 * Tests location loading and the rendering helpers around it, on a PlayerLoop that most tests
 * reset first so scenes, objects and settings from earlier tests do not carry over. LoadLocation
 * builds a three-scene world, captures the game's log through a log callback and drives
 * LevelLoader's non-public loading entry by reflection one frame at a time, returning the log so
 * tests can check both what was applied and what was reported. The remaining tests cover
 * LocationSetupData variants written to a temp file and read back, bloom and light-mode data from
 * LocationsBook, tag-based shader swapping in MaterialShaderSwapper, and AmbientSound's clip list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Serialization;
using Tools.Components;
using Tools.ImageEffects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class LocationTests
    {
        // Loads location_london_1 behind the signature check, as LevelLoader.LoadLevel does past it. The scene
        // holds one baked lightmap slot, the setup's parts and renderers whose shader declares _GlobalCubemap.
        private static List<string> LoadLocation(string uid, int side, out Material cubemapped, out MeshRenderer plain)
        {
            PlayerLoop.Reset();
            // Clears LevelLoader's static loading flag through reflection so a flag left by an
            // earlier load does not carry into this one.
            typeof(LevelLoader).GetMethod("SetLoading", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { false });
            // Named "wall" so the clone the loader makes can be recognised by name; its cubemap
            // slot is emptied so any texture found there afterwards was put there by the loader.
            Material reflective = new Material(Shader.Find("DorleVik Games/Lit/Diffuse/Reflective")) { name = "wall" };
            reflective.SetTexture("_GlobalCubemap", null);
            // One material shared by the wall's second slot and the floor; the first test checks
            // that both still point at a single material after loading.
            Material diffuse = new Material(Shader.Find("DorleVik Games/Lit/Diffuse/Common"));
            MeshRenderer renderer = null;
            PlayerLoop.AddScene("loader");
            PlayerLoop.AddScene("proxy");
            // The callback runs when this scene loads, so the objects it builds belong to the
            // location scene rather than to the earlier ones.
            PlayerLoop.AddScene("location_london_1", () =>
            {
                // A single empty slot; the loader fills its lightmapFar, and with no setup found
                // it stays null.
                LightmapSettings.lightmaps = new[] { new LightmapData() };
                // The wall is a setup part, but a plain part, so it takes the setup's position
                // without per-variant handling.
                Part("wall", false).gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { reflective, diffuse };
                // The crate's material is the one returned through cubemapped after loading.
                Part("crate", true).gameObject.AddComponent<MeshRenderer>().sharedMaterial = reflective;
                // Not a setup part; it is kept in a local because the caller gets it back as
                // plain.
                renderer = new GameObject("floor").AddComponent<MeshRenderer>();
                renderer.sharedMaterial = diffuse;
            });
            PlayerLoop.LoadFirstScene();
            PlayerLoop.DataFolder = Path.Combine(Path.GetTempPath(), "location-tests");
            App.DebugLog.Flush(); // the game's log takes the log callback when it opens: open it first
            List<string> log = new List<string>();
            // Formats each entry as "Type: text", which is the form the missing-setup test
            // matches, for example "Error: ...".
            Application.RegisterLogCallback((text, stack, type) => log.Add(type + ": " + text));
            // Instance is a non-public static property, so it is read by reflection like the other
            // LevelLoader members here.
            object loader = typeof(LevelLoader).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Arguments are the scene, an empty string, the Day light mode, the setup uid, the
            // side and null.
            typeof(LevelLoader).GetMethod("StartLoading", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(loader, new object[] { "location_london_1", "", LightMode.Day, uid, side, null });
            // Stops as soon as loading ends; if 30 frames are not enough, the assertion after
            // CloseLog fails.
            for (int frame = 0; frame < 30 && LevelLoader.IsLoading(); frame++)
            {
                PlayerLoop.RunFrame();
            }
            App.DebugLog.CloseLog(); // drops the log callback too
            Assert.False(LevelLoader.IsLoading());
            // Read after loading because the loader puts a clone in place of the crate's original
            // material.
            cubemapped = GameObject.Find("crate").GetComponent<MeshRenderer>().sharedMaterial;
            plain = renderer;
            return log;
        }

        /// <summary>
        /// Builds a setup part whose GameObject name equals its uid, so GameObject.Find can locate
        /// it by that uid; the uid field is private and is set by reflection.
        /// </summary>
        private static LocationSetupPart Part(string uid, bool perVariant)
        {
            LocationSetupPart part = new GameObject(uid).AddComponent<LocationSetupPart>();
            typeof(LocationSetupPart).GetField("uid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(part, uid);
            // The perVariant argument goes into NoLightmapsChanges as it stands.
            part.NoLightmapsChanges = perVariant;
            return part;
        }

        [Fact]
        public void LoadingALocationAppliesItsLightmapsSkyboxSetupVariantAndCubemap()
        {
            Material cubemapped;
            MeshRenderer floor;
            LoadLocation("london_1_a", 1, out cubemapped, out floor);

            // Each asset name contains "day" and the uid london_1_a, showing the lightmap, light
            // probes and cubemap were taken for the Day mode and this setup.
            Assert.Equal("lm-day-london_1_a-0", LightmapSettings.lightmaps.Single().lightmapFar.name);
            Assert.Equal("lp-day-london_1_a", LightmapSettings.lightProbes.name);
            Assert.Equal("day_skybox", RenderSettings.skybox.name); // from the shared folder
            // Both positions come from the variant of the setup chosen by side 1.
            Assert.Equal(new Vector3(0, 0, 10), GameObject.Find("wall").transform.position);
            Assert.Equal(new Vector3(-4, 0, 6), GameObject.Find("crate").transform.position);
            Assert.Equal(90f, GameObject.Find("crate").transform.rotation.eulerAngles.y, 3);
            // One clone per source material, shared by the renderers that shared it; the others are kept.
            Material[] wall = GameObject.Find("wall").GetComponent<MeshRenderer>().sharedMaterials;
            // The clone keeps the source name with " /CUBEMAP/" appended.
            Assert.Equal("wall /CUBEMAP/", cubemapped.name);
            Assert.Equal("day-london_1_a_cubemap", cubemapped.GetTexture("_GlobalCubemap").name);
            Assert.Same(cubemapped, wall[0]);
            Assert.Same(floor.sharedMaterial, wall[1]);
        }

        [Fact]
        public void AMissingSetupIsLoggedAndTheDefaultsStand()
        {
            Material cubemapped;
            MeshRenderer floor;
            // An unknown uid with side 0: loading still finishes, and the log explains what was
            // skipped.
            List<string> log = LoadLocation("nosuch", 0, out cubemapped, out floor);

            Assert.Contains("Error: Location setup is NULL for uid = nosuch", log);
            Assert.Contains("Error: Can't load asset \"LocationData/location_london_1/setup.nosuch\" from resources", log);
            Assert.Contains("Log: Lightprobes for scene location_london_1 not found loaded", log);
            Assert.Null(LightmapSettings.lightmaps.Single().lightmapFar);
            // With no setup cubemap, the shared default is placed in the clone.
            Assert.Equal("default_cubemap", cubemapped.GetTexture("_GlobalCubemap").name);
            // A nav grid for an unknown uid also comes back as null instead of failing.
            Assert.Null(LocationData.LoadNavGrid("nosuch", 2));
        }

        [Fact]
        public void VariantsAreCapturedRemovedSavedAndLoadedBack()
        {
            PlayerLoop.Reset();
            // A fresh folder for each run, so this test never reads a setup.bytes written by
            // another run.
            PlayerLoop.DataFolder = Path.Combine(Path.GetTempPath(), "location-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(PlayerLoop.DataFolder);
            string file = Path.Combine(PlayerLoop.DataFolder, "setup.bytes");
            // The part must exist before CaptureVariant, because capturing records the parts'
            // current positions.
            LocationSetupPart crate = Part("crate", true);
            LocationSetupData setup = new LocationSetupData("yard");
            // Leaves the list as [empty, x = 1, x = 2, x = 3], with the selection on the last
            // entry, index 3.
            foreach (float x in new[] { 1f, 2f, 3f })
            {
                crate.transform.position = new Vector3(x, 0, 0);
                setup.CaptureVariant(-1); // appends after the first, empty variant
            }
            setup.RemoveVariant(2); // removes x = 2; the selection (3, x = 3) follows it to 2
            Assert.Equal(2, setup.SelectedVariant);
            setup.Save(file);

            // Data is read from the saved bytes under the same Id, so the list becomes [empty, x =
            // 1, x = 3].
            LocationSetupData loaded = LocationSetupData.Load(setup.Id, File.ReadAllBytes(file));
            loaded.ActivateVariant(7); // clamped to the last variant
            Assert.Equal(new Vector3(3, 0, 0), crate.transform.position);
            loaded.ActivateVariant(1);
            Assert.Equal(new Vector3(1, 0, 0), crate.transform.position);
            // Three entries: the initial empty variant and the two that remain.
            Assert.Equal(3, loaded.VariantCount);
        }

        [Fact]
        public void UnreadableSetupDataFallsBackToAnEmptyLegacySetup()
        {
            PlayerLoop.Reset();
            List<string> log = new List<string>();
            Application.RegisterLogCallback((text, stack, type) => log.Add(type + ": " + text));
            // Three arbitrary bytes that the current format cannot parse.
            LocationSetupData setup = LocationSetupData.Load("broken", new byte[] { 1, 2, 3 });
            // Unregisters the callback so later logging does not keep going into this list.
            Application.RegisterLogCallback(null);

            Assert.Equal("Warning: Can't load setup data broken. Fallback to legacy format", log.First());
            Assert.Equal("broken", setup.Id);
            // The fallback setup has one variant, like a newly made setup before any capture.
            Assert.Equal(1, setup.VariantCount);
        }

        [Theory]
        [InlineData("location_london_1", LightMode.Day, false, true)]
        [InlineData("location_london_1", LightMode.Day, true, false)] // bloom turned off by the caller
        [InlineData("location_london_1", LightMode.Night, false, false)] // a mode without bloom settings
        public void BloomOfALightModeIsAppliedToTheCameraOrRemoved(string location, LightMode mode, bool disabled, bool kept)
        {
            PlayerLoop.Reset();
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            // Applies the Day bloom first so the camera already has a FastBloom, letting each case
            // show whether it is kept or removed.
            LocationsBook.GetBloom("location_london_1", LightMode.Day).ApplyToCamera(camera, false);

            LocationsBook.GetBloom(location, mode).ApplyToCamera(camera, disabled);
            // Runs a frame so any deferred removal is complete before the component is read.
            PlayerLoop.RunFrame();

            FastBloom bloom = camera.GetComponent<FastBloom>();
            // -1 marks "no component"; 0.5 is the intensity the kept Day bloom leaves on it.
            Assert.Equal(kept ? 0.5f : -1f, bloom == null ? -1f : bloom.Intensity);
        }

        [Fact]
        public void AMissingLightModeGetsADefaultLightmapInfoWithoutBloom()
        {
            // Armageddon has no entry for location_london_2, so the lookup builds a default info
            // for that mode.
            LightmapInfo info = LocationsBook.GetByType("location_london_2").GetLightmapInfo(LightMode.Armageddon);

            Assert.Equal(LightMode.Armageddon, info.Mode);
            // The default light direction is (0, 1, 1) normalised.
            Assert.Equal(new Vector3(0, 1, 1).normalized, LocationsBook.GetLightDirection("location_london_2", LightMode.Armageddon));
            Assert.False(LocationsBook.GetBloom("location_london_2", LightMode.Armageddon).IsBloomEnabled);
        }

        [Fact]
        public void ShadersAreSwappedByAddedReplacedAndRemovedTags()
        {
            PlayerLoop.Reset();
            GameObject unit = new GameObject("unit");
            MeshRenderer body = unit.AddComponent<MeshRenderer>();
            // The body material is in the swap table; the eye shader is not, so only the first
            // slot can change.
            body.sharedMaterials = new[] { new Material(Shader.Find("DorleVik Games/LightProbe/Specular/Common")) { name = "body" }, new Material(Shader.Find("Custom/Eyes")) };
            GameObject gun = new GameObject("gun");
            gun.transform.parent = unit.transform;
            gun.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("DorleVik Games/Unlit/Diffuse/Common"));
            List<string> swapped = new List<string>();
            Action<Material> onSwapped = material => swapped.Add(material.shader.name);

            // Adding "repaint" turns Specular/Common into Specular/Repaint on the body and does
            // the same for the child gun, so children are included; onSwapped is called once for
            // each material changed.
            MaterialShaderSwapper.SwapAddingTag(unit, "repaint", onSwapped);
            Assert.Equal(new[] { "DorleVik Games/LightProbe/Specular/Repaint", "DorleVik Games/Unlit/Diffuse/Repaint" }, swapped);
            // The swapped material is an instance of the original, marked with " /r/" after its
            // name.
            Assert.Equal("body (Instance) /r/", body.sharedMaterial.name);
            Assert.Equal("Custom/Eyes", body.sharedMaterials[1].shader.name); // not in the table: left alone

            // Swaps only the tag given; the gun has no "specular", so it is left on its repaint
            // shader.
            MaterialShaderSwapper.SwapReplacingTag(unit, "specular", "diffuse", null);
            Assert.Equal("DorleVik Games/LightProbe/Diffuse/Repaint", body.sharedMaterial.shader.name);
            MaterialShaderSwapper.SwapRemovingTag(unit, "repaint", null);
            Assert.Equal("DorleVik Games/LightProbe/Diffuse/Common", body.sharedMaterial.shader.name);
            // Removing "repaint" brings the gun back to Common as well, so each swap walks the
            // whole hierarchy.
            Assert.Equal("DorleVik Games/Unlit/Diffuse/Common", gun.GetComponent<MeshRenderer>().sharedMaterial.shader.name);
        }

        [Theory]
        [InlineData("DorleVik Games/Unlit/Diffuse/Common", "unlit", "diffuse")] // 2 of 2 beats 2 of 3
        [InlineData("DorleVik Games/Lit/Diffuse/Common", "lit", "diffuse", "repaint")] // no lit repaint: first of the 2-tag ties
        [InlineData("DorleVik Games/Unlit/Diffuse/Common", "unknown")]
        [InlineData("DorleVik Games/Unlit/Diffuse/Common")]
        [InlineData("Diffuse", "mapsource")]
        public void TheBestShaderMatchesMostTagsThenFewestExtras(string expected, params string[] tags)
        {
            // An unknown tag or no tags give the Unlit Diffuse Common shader; "mapsource" matches
            // only the plain Diffuse shader.
            Assert.Equal(expected, MaterialShaderSwapper.FindBestShader(tags));
        }

        [Theory]
        [InlineData(false, new[] { "thunder" })]
        [InlineData(true, new string[0])] // in play mode the dropped clip stays where it is
        public void AmbientSoundListsTheClipsDroppedOnItInTheEditor(bool playing, string[] expected)
        {
            PlayerLoop.Reset();
            // Outside play mode, AmbientSound moves the clip put in Adding into Sounds and clears
            // Adding; in play mode it does neither.
            PlayerLoop.IsPlaying = playing;
            AmbientSound ambient = new GameObject("ambient").AddComponent<AmbientSound>();
            ambient.Adding = new AudioClip { name = "thunder" };

            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            PlayerLoop.Reset();

            Assert.Equal(expected, ambient.Sounds);
            Assert.Equal(playing, ambient.Adding != null);
        }
    }
}
