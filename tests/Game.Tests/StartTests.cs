/*
 * Runs start-up paths inside PlayerLoop frames: the loader scene booting and quitting at the
 * signature check, a level load going through the proxy scene to main, and layered config files.
 * NewPlayer resets PlayerLoop and clears LevelLoader's loading flag through its non-public static
 * SetLoading, so a load left running by an earlier test cannot block the next one. The config test
 * writes its files to a temporary folder, points ResourcesFolder there and nulls GameConfig's
 * cached static fields so the files are read again, then restores the project folder the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App;
using App.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        private static void NewPlayer()
        {
            PlayerLoop.Reset();
            PlayerLoop.DataFolder = Path.Combine(Path.GetTempPath(), "start-tests");
            typeof(LevelLoader).GetMethod("SetLoading", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { false });
        }

        [Fact]
        public void TheLoaderSceneBootsAndQuitsAtTheSignatureCheck()
        {
            NewPlayer();
            PlayerLoop.AddScene("loader", () => new GameObject("LoaderScene").AddComponent<LoaderScene>());
            PlayerLoop.AddScene("proxy");
            PlayerLoop.AddScene("main");
            // German is set first, so the English checks below show that booting the loader
            // changed the language.
            LocalizationManager.ApplyLanguage("German");

            PlayerLoop.LoadFirstScene();
            PlayerLoop.Run(10);

            Assert.True(PlayerLoop.QuitRequested);
            Assert.Equal("loader", Application.loadedLevelName);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal("English", LocalizationManager.GetCurrentLanguage());
            // The log is filtered to three prefixes; the signature error ends right after its
            // colon, with no signature text.
            Assert.Equal(new[] { "Scene: loader", "Language: English", "Error: Invalid application signature: " }, PlayerLoop.Log.Where(line => line.StartsWith("Scene") || line.StartsWith("Language") || line.StartsWith("Error")));
        }

        [Fact]
        public void LoadingBehindTheCheckGoesThroughProxyToMain()
        {
            NewPlayer();
            int postLoad = 0, ready = 0, proxyObjects = 0;
            PlayerLoop.AddScene("loader");
            PlayerLoop.AddScene("proxy", () => proxyObjects++);
            PlayerLoop.AddScene("main");
            PlayerLoop.LoadFirstScene();
            Localization.SelectLanguage("English", false);
            Action onPostLoad = () => postLoad++, onReady = () => ready++;
            LevelLoader.SubscribeLevelPostLoad(onPostLoad);
            LevelLoader.SubscribeLevelReady(onReady);
            try
            {
                // LevelLoader's Instance and StartLoading are not public, so both are reached
                // through reflection.
                object loader = typeof(LevelLoader).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                MethodInfo startLoading = typeof(LevelLoader).GetMethod("StartLoading", BindingFlags.NonPublic | BindingFlags.Instance);
                startLoading.Invoke(loader, new object[] { "main", LocalizedStrings.LoaderGameStartingText(), LightMode.room_default_light, null, 0, null });
                // A second request made while the first is still loading must be refused and
                // logged, leaving main as the target.
                startLoading.Invoke(loader, new object[] { "other", "", LightMode.Day, null, 0, null });
                Assert.True(LevelLoader.IsLoading());

                // This first frame loads the proxy scene once and draws the loading screen: a
                // texture and the localized starting text.
                PlayerLoop.RunFrame();

                Assert.Equal(1, proxyObjects);
                Assert.Contains(PlayerLoop.LastGuiFrame, call => call.Kind == "Texture");
                Assert.Contains(PlayerLoop.LastGuiFrame, call => call.Kind == "Label" && call.Text == "Starting the game...");
                // Loops until loading ends, capped at 30 frames, so a stuck load fails the asserts
                // below instead of hanging the test.
                for (int frame = 0; frame < 30 && LevelLoader.IsLoading(); frame++)
                {
                    PlayerLoop.RunFrame();
                }
            }
            finally
            {
                // Done in finally so these handlers cannot count loads from later tests, even when
                // an assertion above fails.
                LevelLoader.UnsubscribeLevelPostLoad(onPostLoad);
                LevelLoader.UnsubscribeLevelReady(onReady);
            }

            Assert.False(LevelLoader.IsLoading());
            Assert.Equal("main", LevelLoader.GetLevelName());
            Assert.Equal("main", Application.loadedLevelName);
            // Each event fires once even though two loads were requested.
            Assert.Equal(1, postLoad);
            Assert.Equal(1, ready);
            Assert.Contains("Error: Loader::PrivateLoadLevel(other): loading in progress", PlayerLoop.Log);
        }

        [Fact]
        public void ConfigLayersCommentsAndValueParsing()
        {
            string folder = Path.Combine(Path.GetTempPath(), "config-tests");
            Directory.CreateDirectory(folder);
            // Worked values: TargetFPS 2.9 reads as 2, yes counts as true, abc gives NaN, the
            // first Font line wins over the second, and =orphan has an empty key that GetRaw("")
            // does not find.
            File.WriteAllText(Path.Combine(folder, "config.txt"), "# comment\nApplicationId = base\nLogSendURL = http://h/x?a=b\nTargetFPS = 2.9\nDebugBuild = yes\nResolutionMultiplier = abc\nFont = first\nFont = second\n=orphan\n");
            // This layer overrides base, and a line starting with ; is skipped, which leaves
            // OverrideDpi as NaN.
            File.WriteAllText(Path.Combine(folder, "config.personal.txt"), "ApplicationId = personal\n; OverrideDpi = 200\n");
            // This layer wins over both others; a line starting with // is skipped and the
            // trailing CR is trimmed from the value.
            File.WriteAllText(Path.Combine(folder, "config.override.txt"), "// ApplicationId = commented\nApplicationId = override\r\n");
            string projectResources = PlayerLoop.ResourcesFolder;
            try
            {
                ResetConfig(folder);
                Assert.Equal("override", GameConfig.ApplicationId());
                Assert.Equal("http://h/x?a=b", GameConfig.LogSendUrl());
                Assert.Equal(2, GameConfig.TargetFps());
                Assert.True(GameConfig.IsDebugBuild());
                Assert.True(float.IsNaN(GameConfig.ResolutionMultiplier()));
                Assert.True(float.IsNaN(GameConfig.OverrideDpi()));
                Assert.Equal("first", GameConfig.Font());
                Assert.Null(GameConfig.GetRaw(""));
            }
            finally
            {
                ResetConfig(projectResources);
            }
        }

        /// <summary>
        /// Nulling the static cache makes GameConfig load its settings from the new folder on its
        /// next call.
        /// </summary>
        private static void ResetConfig(string resources)
        {
            PlayerLoop.ResourcesFolder = resources;
            foreach (string field in new[] { "settings", "defaultLanguage", "isDebugBuild" })
            {
                typeof(GameConfig).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}
