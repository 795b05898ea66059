using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using App;
using com.bravirex.ga;
using Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests : IDisposable
    {
        /// <summary>
        /// Private static members of the game's classes are reached with these flags so each test
        /// can reset them.
        /// </summary>
        private const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Static;
        /// <summary>
        /// Read once, then expected as the user_id field and in the prefix of each
        /// GameAnalyticsClient line.
        /// </summary>
        private static readonly string Device = SystemInfo.deviceUniqueIdentifier;
        /// <summary>
        /// The value each config key had before this test first changed it, put back in Dispose.
        /// </summary>
        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();

        // A fresh player on a device, analytics and the bridge not yet started, every tracker's record empty.
        public AnalyticsTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.DataFolder = Path.Combine(Path.GetTempPath(), "analytics-tests");
            PlayerLoop.IsEditor = false;
            // Android is the default; the test that changes the platform sets it back straight
            // after its call.
            PlayerLoop.Platform = RuntimePlatform.Android;
            ResetStatics();
            ((Dictionary<string, long>)typeof(AnalyticsService).GetField("startIntervalTime", Statics).GetValue(null)).Clear();
            // These private flags are set false so the service and the bridge are back in their
            // not-started state before each test.
            typeof(AnalyticsService).GetField("analiticsInited", Statics).SetValue(null, false);
            typeof(AnalyticsService).GetField("GALogEnabled", Statics).SetValue(null, false);
            typeof(AnalyticsBridge).GetField("initialized", Statics).SetValue(null, false);
            EventTracker.Sent.Clear();
            GA.Sent.Clear();
            GameAnalyticsClient.Sent.Clear();
            GoogleAnalitycsProxy.Sent.Clear();
        }

        public void Dispose()
        {
            // Restores each changed key to its value from before the test, including keys that had
            // none.
            foreach (KeyValuePair<string, string> pair in saved)
            {
                TestConfig.Set(pair.Key, pair.Value);
            }
            PlayerLoop.IsEditor = false;
            ResetStatics();
            DebugLog.CloseLog();
        }

        /// <summary>
        /// Both cached fields are set to null between tests, since each test sets its own
        /// DebugBuild and other config.
        /// </summary>
        private static void ResetStatics()
        {
            typeof(AnalyticsService).GetField("analitycsEnabled", Statics).SetValue(null, null);
            typeof(GameConfig).GetField("isDebugBuild", Statics).SetValue(null, null);
        }

        /// <summary>
        /// TestConfig.Set returns the previous value, and only the first one per key is saved, so
        /// Dispose restores the value from before the test even when a key is set twice: DebugBuild
        /// going from null to "true" to "false" saves null.
        /// </summary>
        private void Config(string key, string value)
        {
            string old = TestConfig.Set(key, value);
            if (!saved.ContainsKey(key)) saved[key] = old;
        }

        /// <summary>
        /// Runs once as a release build expecting the _Play keys and once as a debug build
        /// expecting the _Debug keys, so each key and tracker id carries the suffix matching the
        /// build.
        /// </summary>
        [Theory]
        [InlineData("false", "_Play")]
        [InlineData("true", "_Debug")]
        public void ASessionStartedOnADeviceSendsTheSessionEventsWithVersionAndDeviceId(string debugBuild, string suffix)
        {
            Config("DebugBuild", debugBuild);
            Config("AllowInfinario", "true");
            Config("GameAnalyticsGK" + suffix, "gk" + suffix);
            Config("GameAnalyticsSK" + suffix, "sk" + suffix);
            Config("GoogleAnalitycsTrackerId" + suffix, "UA" + suffix);
            PlayerLoop.AddScene("loader", () => new GameObject("LoaderScene").AddComponent<LoaderScene>());
            PlayerLoop.LoadFirstScene();
            // Ten frames are run so the loader scene's lifecycle messages have been sent before
            // the asserts.
            PlayerLoop.Run(10);

            Assert.Equal("session start", EventTracker.Sent[0]);
            // The bridge is first initialised with the tracker id for this build and the screen
            // dpi, then told the game started.
            Assert.Equal(new[] { "InitTracker(UA" + suffix + ", 120, " + Screen.dpi + ", False)", "SendEvent(game, started)" }, GoogleAnalitycsProxy.Sent.Take(2));
            // Lines from GameAnalyticsClient start with a placeholder client id and the device id.
            string client = "YOUR_ANALYTICS_CLIENT_ID/" + Device + ": ";
            Assert.Equal(client + "game {state=started}", GameAnalyticsClient.Sent[0]);
            // The second client line holds the user properties, beginning with app version, user
            // id and device model.
            Assert.StartsWith(client + "{app_version=1.0, user_id=" + Device + ", device_model=Stand-in Device", GameAnalyticsClient.Sent[1]);
            GA_Settings gaSettings = GA.SettingsGA;
            Assert.Equal(new[] { "1.0", "gk" + suffix, "sk" + suffix }, new[] { gaSettings.Build, gaSettings.GameKey, gaSettings.SecretKey });
            // The system tracker is expected under the immortal root, with a GA_Gui added, FPS
            // averages on and error submission off.
            GA_SystemTracker tracker = GA_SystemTracker.GA_SYSTEMTRACKER;
            Assert.Same(SceneRoots.GetImmortalRoot(), tracker.transform.parent);
            Assert.NotNull(tracker.GetComponent<GA_Gui>());
            Assert.True(tracker.SubmitFpsAverage && !tracker.SubmitErrors);

            // Stopping and starting again must send a pause and then a start, and must not add a
            // second system tracker, which Single checks below.
            AnalyticsService.StopSession();
            AnalyticsService.StartSession();

            // Skip(1) drops the first session start, leaving only what the restart sent.
            Assert.Equal(new[] { "session pause", "session start" }, EventTracker.Sent.Where(s => s.StartsWith("session")).Skip(1));
            Assert.Contains("SendEvent(game, paused)", GoogleAnalitycsProxy.Sent);
            Assert.Contains(client + "game {state=paused}", GameAnalyticsClient.Sent);
            Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(GA_SystemTracker)));
        }

        [Fact]
        public void ALevelLoadReachesTheTrackersAsScreensAndATimedEvent()
        {
            // The loader's static loading flag starts cleared, since the loop below waits on it.
            typeof(LevelLoader).GetMethod("SetLoading", Statics).Invoke(null, new object[] { false });
            PlayerLoop.AddScene("loader");
            PlayerLoop.AddScene("proxy");
            PlayerLoop.AddScene("main");
            // Loads the first registered scene, loader; the loader's Instance is then read by
            // reflection.
            PlayerLoop.LoadFirstScene();
            object loader = typeof(LevelLoader).GetProperty("Instance", Statics).GetValue(null);
            AnalyticsService.StartLevelLoadTime("main");
            // Calls the private StartLoading for main directly with the remaining arguments shown.
            typeof(LevelLoader).GetMethod("StartLoading", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(loader, new object[] { "main", "", LightMode.Day, null, 0, null });
            // At most 30 frames are run, stopping as soon as the load ends, so a load that never
            // ends fails the asserts instead of looping forever.
            for (int frame = 0; frame < 30 && LevelLoader.IsLoading(); frame++)
            {
                PlayerLoop.RunFrame();
            }
            AnalyticsService.EndLevelLoadTime("main");

            // The timer starts, the load and loaded screens each give an event and a pageview,
            // then the timer stops.
            Assert.Equal(new[] { "start level_load_time {type=main}", "event screen_load_main", "pageview", "event screen_loaded_main", "pageview", "stop level_load_time {type=main}" }, EventTracker.Sent);
            // Skip(1) passes the first bridge call; the next two are the two screens.
            Assert.Equal(new[] { "SendScreen(load_main)", "SendScreen(loaded_main)" }, GoogleAnalitycsProxy.Sent.Skip(1).Take(2));
            // The elapsed milliseconds vary, so interval lines are matched by pattern.
            Assert.Matches(@"^SendInterval\(level_load_time, main, \d+\)$", GoogleAnalitycsProxy.Sent.Last());
            // The GA value may be written with a comma, point or exponent, so the pattern accepts
            // each.
            Assert.Matches(@"^design level_load_time: main = [\d.,E-]+$", GA.Sent.Single());
            // The custom area is left at the last screen sent.
            Assert.Equal("loaded_main", GA.SettingsGA.CustomArea);
        }

        [Theory]
        [InlineData(true, false, "mission_fail_time", "NO")]
        [InlineData(false, true, "mission_complete_time", "YES")]
        public void AMissionEndSendsItsTimeToEveryTracker(bool started, bool success, string interval, string flag)
        {
            Config("AllowInfinario", "true");
            AnalyticsService.StartSession();
            if (started)
            {
                AnalyticsService.StartMissionTime();
                // The sleep sets a lower bound on the measured time, checked as ms >= 40 below.
                Thread.Sleep(40);
            }
            // The name and task contain a space and a CR LF; they come back as DailyFight and
            // kill__all, so the space is dropped and each line-break character becomes an
            // underscore.
            AnalyticsService.EndMissionTime(success, "Daily Fight", "kill\r\nall");

            string fields = "{type=DailyFight, task=kill__all, success=" + flag;
            Assert.Equal(started ? new[] { "start mission_time", "stop mission_time " + fields + "}" } : new[] { "stop mission_time " + fields + "}" }, EventTracker.Sent.Skip(1));
            // The second-to-last bridge line is the outcome interval (fail or complete); its
            // number is parsed and then expected, unchanged, in the mission_time line, the GA
            // design event and the client's fields.
            long ms = long.Parse(Regex.Match(GoogleAnalitycsProxy.Sent[GoogleAnalitycsProxy.Sent.Count - 2], @"^SendInterval\(" + interval + @", DailyFight, (\d+)\)$").Groups[1].Value);
            Assert.True(started ? ms >= 40 : ms == 0);
            Assert.Equal("SendInterval(mission_time, DailyFight, " + ms + ")", GoogleAnalitycsProxy.Sent.Last());
            Assert.Equal("design mission_time: DailyFight type: kill__all = " + ms, GA.Sent.Single());
            Assert.EndsWith("mission_time " + fields + ", mission_time=" + ms + "}", GameAnalyticsClient.Sent.Last());
        }

        [Theory]
        [InlineData(BillingResult.ErrorCode.Ok, "order-7", "false", "completed", "order-7", "0")]
        [InlineData(BillingResult.ErrorCode.Cancel, "order-8", "false", "cancelled", "order-8", "0")]
        [InlineData(BillingResult.ErrorCode.Network, null, "true", "failed", "", "1")]
        public void APurchaseResultIsPostedToTheAdvancedLogServer(BillingResult.ErrorCode code, string token, string debugBuild, string type, string order, string debug)
        {
            // Binding port 0 lets the system pick a free port, which is released again and handed
            // to the HttpListener.
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // A device whose locale writes a decimal comma still sends the price with a dot.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Config("AdvancedLogUrl", "http://127.0.0.1:" + port + "/log");
                Config("DebugBuild", debugBuild);
                // GetContextAsync is started before the purchase is logged and then waited on for
                // up to ten seconds.
                System.Threading.Tasks.Task<HttpListenerContext> request = server.GetContextAsync();
                AnalyticsService.LogRealMoneyResult("gems_pack", 4.5f, "USD", new BillingResult("gems", token, true, code));
                Assert.True(request.Wait(10000));

                HttpListenerContext context = request.Result;
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                context.Response.Close();
                // Pulls each multipart part's name, with or without quotes, skips the part's
                // header lines and the blank line, and takes the text up to the next CR LF and
                // boundary dashes as its value.
                Dictionary<string, string> form = Regex.Matches(body, "name=\"?([^\"\r\n;]+)\"?\r\n(?:[^\r\n]+\r\n)*\r\n(.*?)\r\n--", RegexOptions.Singleline)
                    .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                Assert.Equal("POST /log", context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                // operation_result is the error code's integer value, and order_id is empty when
                // the token is null.
                Assert.Equal(new Dictionary<string, string>
                {
                    { "action", "log_realmoney" }, { "project", GameConfig.ApplicationId() }, { "project_version", "1.0" }, { "store", "googleplay" },
                    { "user_id", Device }, { "operation_type", type }, { "item_type", "gems_pack" }, { "order_id", order },
                    { "item_price", "4.5" }, { "currency", "USD" }, { "operation_result", ((int)code).ToString() }, { "is_debug", debug },
                }, form);
            }
            finally
            {
                // The culture and the server are restored even when an assert fails.
                System.Globalization.CultureInfo.CurrentCulture = culture;
                server.Close();
            }
        }

        [Theory]
        [InlineData(RuntimePlatform.Android, "GooglePlay")]
        [InlineData(RuntimePlatform.IPhonePlayer, "AppleAppStore")]
        [InlineData(RuntimePlatform.WindowsPlayer, "Unknown")]
        public void ARealMoneyTransactionReachesTheTrackersWithItsStore(RuntimePlatform platform, string store)
        {
            PlayerLoop.Platform = platform;
            AnalyticsService.LogRealMoneyTransaction("t-1", 10d, "USD", "Gems", "donate", "gems_100");
            // Set back at once so the asserts and Dispose run with Android again.
            PlayerLoop.Platform = RuntimePlatform.Android;

            Assert.Equal(new[]
            {
                "SendPurchaseTransaction(t-1, " + store + ", 10, 3.0000001192092896, 0, USD)",
                "SendPurchaseItem(t-1, Gems, gems_100, donate, 10, 1, USD)",
                "SendEventWithLabelAndValue(buy, USD, gems_100, 10)",
            }, GoogleAnalitycsProxy.Sent.Skip(1));
            Assert.Equal("event buy {price=10, currency=USD, title=Gems, category=donate, productId=gems_100}", EventTracker.Sent.Single());
            // The GA business line carries the price times 100: 10 becomes 1000.
            Assert.Equal("business buy: gems_100 1000 USD", GA.Sent.Single());
        }

        [Fact]
        public void AnErrorReachesTheErrorTrackersCutForTheBridge()
        {
            Config("AllowInfinario", "true");
            AnalyticsService.StartSession();
            // Clearing after StartSession leaves only what the error path adds, so Empty below
            // shows the error went out as no event.
            EventTracker.Sent.Clear();
            // Ending a cache download that was never started gives the Not started error traced
            // below.
            AnalyticsService.EndCacheDownload();

            string message = "Error: Analitycs: Can't send interval cache_download: Not started\n";
            string sent = GoogleAnalitycsProxy.Sent.Last();
            // The bridge message is cut to 100 characters ending in "...", so the line is that
            // plus "SendException(" (14) and ", 0)" (4), 118 in all.
            Assert.Equal("SendException(".Length + 100 + ", 0)".Length, sent.Length);
            Assert.StartsWith("SendException(" + message, sent);
            Assert.EndsWith("..., 0)", sent);
            // The other trackers are checked only for the start of the message.
            Assert.StartsWith("error error " + message, GA.Sent.Single());
            Assert.StartsWith("YOUR_ANALYTICS_CLIENT_ID/" + Device + ": error {message=" + message, GameAnalyticsClient.Sent.Last());
            Assert.Empty(EventTracker.Sent);
            Assert.DoesNotContain(GoogleAnalitycsProxy.Sent, s => s.StartsWith("SendInterval"));
        }

        [Theory]
        [InlineData("x", 2, "event ui_tap {k=v, value=2, label=x}", "SendEventWithLabelAndValue(ui, tap, x, 2)", "design ui_tap: x = 2")]
        [InlineData(null, null, "event ui_tap {k=v}", "SendEventWithLabel(ui, tap, )", "design ui_tap")]
        public void SendEventPutsLabelAndValueIntoTheTrackerFields(string label, int? value, string tracker, string bridge, string ga)
        {
            Dictionary<string, string> extra = new Dictionary<string, string> { { "k", "v" } };
            AnalyticsService.SendEvent("ui", "tap", label, value, extra);

            Assert.Equal(tracker, EventTracker.Sent.Single());
            Assert.Equal(bridge, GoogleAnalitycsProxy.Sent.Last());
            Assert.Equal(ga, GA.Sent.Single());
            // The label must be added to a dictionary other than the caller's.
            Assert.False(extra.ContainsKey("label"));
        }

        [Theory]
        [InlineData(true, null, "true", false, false)]
        [InlineData(true, "true", null, true, false)]
        [InlineData(false, null, "true", true, true)]
        public void TheEditorSendsOnlyWithItsFlagAndTheClientOnlyWithInfinario(bool editor, string allowInEditor, string infinario, bool sent, bool clientSent)
        {
            PlayerLoop.IsEditor = editor;
            Config("AllowAnalitycsInEditor", allowInEditor);
            Config("AllowInfinario", infinario);
            AnalyticsService.StartSession();
            AnalyticsService.SendEvent("ui", "tap", "x");
            AnalyticsService.LogError("boom");

            // Each tracker is checked for the event or the error alone, so a row with sent false
            // expects neither.
            Assert.Equal(sent, EventTracker.Sent.Contains("event ui_tap {label=x}"));
            Assert.Equal(sent, GoogleAnalitycsProxy.Sent.Contains("SendException(boom, 0)"));
            Assert.Equal(sent, GA.Sent.Contains("error error boom"));
            Assert.Equal(clientSent, GameAnalyticsClient.Sent.Any());
        }
    }
}
