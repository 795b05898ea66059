/*
 * Sends gameplay, purchase, navigation, screen and timing events to several sinks at once:
 * AnalyticsBridge, the GA.API calls, EventTracker, the client held in the game field, and a
 * DebugLog line. StartSession has to run before the Log methods can reach the client, because it
 * sets GALogEnabled and creates that client; until then those calls are skipped. StopSession
 * clears the init flag, so the next StartSession runs the whole setup again. Each public method
 * sends nothing while IsEnabled is false. Timed events keep a UTC tick start per event type in
 * startIntervalTime and report elapsed milliseconds when they end, and real-money purchases are
 * also posted as a form to GameConfig.AdvancedLogUrl().
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using App;
using Backends;

namespace Core
{
	/// <summary>
	/// All state is held in static fields, so it is shared by every caller for the life of the
	/// process.
	/// </summary>
	public static class AnalyticsService
	{
		/// <summary>
		/// A null value means IsEnabled has not been read yet. After the first read it holds the
		/// cached result.
		/// </summary>
		private static bool? analitycsEnabled = null;
		/// <summary>
		/// Created in StartSession only when GALogEnabled is true. Every use in this class checks
		/// GALogEnabled first, so it is never read while that flag is false.
		/// </summary>
		private static GameAnalyticsClient game = null;
        /// <summary>
        /// Read once per session setup from GameConfig. It stays false until the first
        /// StartSession, so events logged before that reach no client.
        /// </summary>
        private static bool GALogEnabled = false;
        /// <summary>
        /// Maps an event type to its start time in UTC ticks. Starting the same type again
        /// overwrites the entry, and nothing removes entries, so ending a type twice measures both
        /// times from the same start.
        /// </summary>
        private static readonly Dictionary<string, long> startIntervalTime = new Dictionary<string, long>();
        /// <summary>
        /// Computed on first read and cached for the rest of the process. A later change to
        /// GameConfig.AllowAnalyticsInEditor() is not picked up. Outside the editor this is always
        /// true.
        /// </summary>
        public static bool IsEnabled { get { if (analitycsEnabled == null) analitycsEnabled = Application.isEditor == false || GameConfig.AllowAnalyticsInEditor(); return analitycsEnabled.Value; } }
        /// <summary>
        /// Always returns false, so every `if (!isTestLogic())` branch in this class runs and
        /// EventTracker is always called.
        /// </summary>
        private static bool isTestLogic() { return false; }

        /// <summary>
        /// Guards the one-time setup in StartSession. StopSession resets it, so setup runs again
        /// after every stop and start pair.
        /// </summary>
        private static bool analiticsInited = false;
		public static void StartSession()
		{
            // When disabled, nothing is initialised at all, including the tracker object below.
            if (!IsEnabled)
            {
                Debug.Log("Analitycs is DISABLED in editor");
                return;
            }

            // Only the first call after process start or after StopSession gets past this check. A
            // repeated StartSession skips straight to the tracker check below.
            if (!analiticsInited)
            {
                analiticsInited = true;
                // EventTracker is initialised before anything else so that its later LogEvent,
                // StartEvent and StopEvent calls have somewhere to go.
                EventTracker.Init();

                AnalyticsBridge.TrackEvent("game", "started");
                // This flag decides every `if (GALogEnabled)` branch until the next session setup.
                GALogEnabled = GameConfig.AllowInfinario();
                if (GALogEnabled)
                {
                    // A new client is built on each session setup, which replaces the one from the
                    // previous session.
                    game = new GameAnalyticsClient("YOUR_ANALYTICS_CLIENT_ID");
                    // The device identifier is used as the user id, so every session from one
                    // device is reported under the same id.
                    game.SetCustomUserId(SystemInfo.deviceUniqueIdentifier);
                    game.SendDesignEventWithDictionary("game", new Dictionary<string, string> { { "state", "started" } });
                    // This overload has no event name and sends a one-time snapshot of app and
                    // device properties. The `SystemInfo.deviceType + ""` concatenation turns the
                    // enum into its name.
                    game.SendDesignEventWithDictionary(new Dictionary<string, string>
                    {
                        { "app_version", ReleaseInfo.Version },
                        { "user_id", SystemInfo.deviceUniqueIdentifier },
                        { "device_model", SystemInfo.deviceModel },
                        { "device_name", SystemInfo.deviceName },
                        { "device_type", SystemInfo.deviceType + "" },
                        { "platform", Application.platform.ToString() },
                        { "system_language", Application.systemLanguage.ToString() },
                        { "is_debug_build", Debug.isDebugBuild.ToString() },
                    });
                }
                DebugLog.LogDebug("Analitycs: Send session start");
            }

            // Runs on every StartSession call while the static tracker reference is still null,
            // whether or not the setup block above ran. Once a GA_SystemTracker registers itself
            // there, later calls skip this block.
            if(GA_SystemTracker.GA_SYSTEMTRACKER == null)
            {
                // The settings asset is loaded from Resources and changed in memory. Build, game
                // key and secret key are chosen per platform from
                // PlatformTarget.DefaultInstance.ResolvedSuffix.
                GA_Settings GAsettings = (GA_Settings) Resources.Load("GameAnalytics/GA_Settings", typeof(GA_Settings));
                GAsettings.Build = ReleaseInfo.Version;
                GAsettings.GameKey = GameConfig.GetGameAnalyticsGameKey(PlatformTarget.DefaultInstance.ResolvedSuffix);
                GAsettings.SecretKey = GameConfig.GetGameAnalyticsSecretKey(PlatformTarget.DefaultInstance.ResolvedSuffix);

                GameObject GASystemTracker = new GameObject(typeof(GA_SystemTracker).ToString());
                // Parented under the root returned by SceneRoots.GetImmortalRoot() instead of
                // sitting in the active scene.
                GASystemTracker.transform.parent = SceneRoots.GetImmortalRoot();
                GASystemTracker.AddComponent<GA_Gui>();
                GASystemTracker.AddComponent<GA_SpecialEvents>();
                
                // Unity runs Awake inside AddComponent. So the values below are applied after the
                // tracker's Awake but before its Start.
                GA_SystemTracker systemTracker = GASystemTracker.AddComponent<GA_SystemTracker>();
                systemTracker.UseForSubsequentLevels = true;
                systemTracker.IncludeSystemSpecs = true;
                systemTracker.IncludeSceneChange = true;
                systemTracker.SubmitErrors = false;
                systemTracker.MaxErrorCount = 10;
                systemTracker.SubmitErrorStackTrace = false;
                systemTracker.SubmitErrorSystemInfo = false;
                systemTracker.SubmitFpsAverage = true;
                systemTracker.SubmitFpsCritical = false;
                systemTracker.FpsCriticalThreshold = 20;
                systemTracker.FpsCirticalSubmitInterval = 1;
                systemTracker.GuiEnabled = false;
                systemTracker.GuiAllowScreenshot = true;
                systemTracker.ErrorFoldOut = true;

            }

        }

		/// <summary>
		/// When disabled this returns before touching analiticsInited. Because the flag never
		/// became true in that state, nothing is lost.
		/// </summary>
		public static void StopSession()
		{
            if (!IsEnabled)
                return;

            if (analiticsInited)
            {
                // EventTracker is told to pause, and both the bridge and the client receive a
                // "game paused" event that matches the "started" one sent in StartSession.
                EventTracker.PauseEvent();
                AnalyticsBridge.TrackEvent("game", "paused");
                if (GALogEnabled)
                {
                    game.SendDesignEventWithDictionary("game", new Dictionary<string, string> { { "state", "paused" } });
                }
                DebugLog.LogDebug("Analitycs: Send session stop");
            }
            // Clearing this makes the next StartSession repeat EventTracker.Init and rebuild the
            // client.
            analiticsInited = false;
		}

        public enum LogRelmoneyState { Start, Failed, Completed, Cancelled }
        /// <summary>
        /// Maps a billing result to a state and forwards it. For example, ErrorCode.Ok becomes
        /// Completed, which is sent as operation_type "completed". Cancel becomes "cancelled", and
        /// any other code stays "failed".
        /// </summary>
        public static void LogRealMoneyResult(string itemType, float itemPrice, string currency, BillingResult result)
        {
            // Any error code other than Ok or Cancel is reported as Failed. A null order id (Token)
            // is sent as an empty string.
            LogRelmoneyState status = LogRelmoneyState.Failed;
            // The two checks are separate ifs and not else-if. Ok and Cancel are distinct enum
            // values, so at most one of them matches.
            if (result.error == BillingResult.ErrorCode.Ok)
                status = LogRelmoneyState.Completed;
            if (result.error == BillingResult.ErrorCode.Cancel)
                status = LogRelmoneyState.Cancelled;
            LogRealMoneyPurchase(itemType, itemPrice, currency, status, result.error, result.Token != null ? result.Token : "");
        }

        /// <summary>
        /// Posts one form to the advanced log URL. The request is created but not awaited or
        /// checked, so a failed upload goes unnoticed here.
        /// </summary>
        public static void LogRealMoneyPurchase(string itemType, float itemPrice, string currency, LogRelmoneyState status, BillingResult.ErrorCode code, string orderid)
        {
            if (!IsEnabled)
                return;
            // Exceptions thrown while building or starting the request are caught and logged, so a
            // purchase log never breaks the caller.
            try
            {
                // получим идентификатор магазина
                string storeName = "unknown";

                // "googleplay" on Android. Other platforms keep "unknown" as the store name.
                if (Application.platform == RuntimePlatform.Android)
                    storeName = "googleplay";

                WWWForm request = new WWWForm();
                request.AddField("action", "log_realmoney");
                // Identifies the project and build, so that server-side records can be split by
                // application and version.
                request.AddField("project", GameConfig.ApplicationId());
                request.AddField("project_version", ReleaseInfo.Version);
                request.AddField("store", storeName);
                request.AddField("user_id", SystemInfo.deviceUniqueIdentifier);
                // The enum name is lowercased, so the server receives "start", "failed",
                // "completed" or "cancelled".
                request.AddField("operation_type", status.ToString().ToLowerInvariant());
                request.AddField("item_type", itemType);
                request.AddField("order_id", orderid);
                // Formatted with the invariant culture, so the decimal separator in this field is
                // always a dot.
                request.AddField("item_price", itemPrice.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Passed through as given. No check is made that it matches the price's currency.
                request.AddField("currency", currency);
                // Sent as the numeric enum value. Reordering or inserting members of
                // BillingResult.ErrorCode changes the numbers the server sees.
                request.AddField("operation_result", (int)code);
                // Sends 1 when running in the editor or when GameConfig.IsDebugBuild() is true,
                // and 0 otherwise.
                request.AddField("is_debug", Application.isEditor || GameConfig.IsDebugBuild() ? 1 : 0);

                new WWW(GameConfig.AdvancedLogUrl(), request);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Sends the same cheat marker to all four sinks. It carries no extra data.
        /// </summary>
        public static void LogMemoryCheat()
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEvent("cheat", "memory_change");
            GA.API.Design.NewEvent("cheat_memory_change");

            if (!isTestLogic())
                EventTracker.LogEvent("cheat_memory_change");
            if (GALogEnabled)
                game.SendDesignEvent("cheat_memory_change");
        }

        /// <summary>
        /// The same three numbers are sent in different shapes: a single text label for the bridge,
        /// a text event name for GA, and keyed string values for EventTracker and the client.
        /// </summary>
        public static void LogPlayerStats(int levelGroup, int coins, int donate)
        {
            if (!IsEnabled)
                return;

            // For example, group 3, 1200 coins and 5 donate give the label "group_level: 3, money:
            // 1200, donate: 5".
            AnalyticsBridge.TrackEventWithLabel("global", "player_stats", "group_level: " + levelGroup + ", money: " + coins + ", donate: " + donate);
            GA.API.Design.NewEvent("player_stats group:" + levelGroup + " money:" + coins + " donate:" + donate);

            if (!isTestLogic())
                EventTracker.LogEvent("player_stats", new Dictionary<string, string> { { "group_level", levelGroup + "" }, { "money", coins + "" }, { "donate", donate + "" } });

            if (GALogEnabled)
                game.SendDesignEventWithDictionary(new Dictionary<string, string> { { "group_level", levelGroup + "" }, { "money", coins + "" }, { "donate", donate + "" } });

            DebugLog.LogDebug("Analitycs: Send player stats");
        }

        /// <summary>
        /// Only the bridge action tells friend sessions apart ("create_session_friend" versus
        /// "create_session"). The GA, EventTracker and client events use the same name either way.
        /// </summary>
        public static void LogPvpCreateSession(int levelGroup, bool withFriend)
        {
            if (!IsEnabled)
                return;
            if(withFriend)
                AnalyticsBridge.TrackEventWithLabelAndValue("pvp", "create_session_friend", levelGroup + "", levelGroup);
            else
                AnalyticsBridge.TrackEventWithLabelAndValue("pvp", "create_session", levelGroup + "", levelGroup);
            // The level group goes both into the event name and into the numeric value. For
            // example, group 4 gives "pvp_create_session: 4" with value 4.
            GA.API.Design.NewEvent("pvp_create_session: " + levelGroup, levelGroup);

            if (!isTestLogic())
                EventTracker.LogEvent("pvp_create_session", new Dictionary<string, string> { { "group_level", levelGroup + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("pvp_create_session", new Dictionary<string, string> { { "group_level", levelGroup + "" } });

            DebugLog.LogDebug("Analitycs: Send pvp_create value=" + levelGroup);
        }

        /// <summary>
        /// Same fan-out as LogPvpCreateSession, with "join" names and no friend variant.
        /// </summary>
        public static void LogPvpJoinSession(int levelGroup)
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEventWithLabelAndValue("pvp", "join_session", levelGroup + "", levelGroup);
            GA.API.Design.NewEvent("pvp_join_session: " + levelGroup, levelGroup);

            if (!isTestLogic())
                EventTracker.LogEvent("pvp_join_session", new Dictionary<string, string> { { "group_level", levelGroup + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("pvp_join_session", new Dictionary<string, string> { { "group_level", levelGroup + "" } });

            DebugLog.LogDebug("Analitycs: Send pvp_join value=" + levelGroup);
        }

        /// <summary>
        /// The counts go in as text labels for the bridge and GA, and as separate keys for
        /// EventTracker and the client.
        /// </summary>
        public static void LogPvpWinMission(int selfCount, int enemyCount)
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEventWithLabel("pvp", "win_mission", "self: " + selfCount + ", enemy: " + enemyCount);
            GA.API.Design.NewEvent("pvp_win_mission self: " + selfCount + " enemy: " + enemyCount);

            if (!isTestLogic())
                EventTracker.LogEvent("pvp_win_mission", new Dictionary<string, string> { { "self_count", selfCount + "" }, { "enemy_count", enemyCount + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("pvp_win_mission", new Dictionary<string, string> { { "self_count", selfCount + "" }, { "enemy_count", enemyCount + "" } });

            DebugLog.LogDebug("Analitycs: Send pvp win_mission");
        }

        /// <summary>
        /// Mirrors LogPvpWinMission under the "loose_mission" names.
        /// </summary>
        public static void LogPvpLooseMission(int selfCount, int enemyCount)
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEventWithLabel("pvp", "loose_mission", "self: " + selfCount + ", enemy: " + enemyCount);
            GA.API.Design.NewEvent("pvp_loose_mission self: " + selfCount + " enemy: " + enemyCount);

            if (!isTestLogic())
                EventTracker.LogEvent("pvp_loose_mission", new Dictionary<string, string> { { "self_count", selfCount + "" }, { "enemy_count", enemyCount + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("pvp_loose_mission", new Dictionary<string, string> { { "self_count", selfCount + "" }, { "enemy_count", enemyCount + "" } });

            DebugLog.LogDebug("Analitycs: Send pvp loose_mission");
        }

        /// <summary>
        /// The cancel reason is sent only in the bridge label, and missionTimeSec only as the
        /// bridge and GA value. EventTracker and the client receive just the counts and the error
        /// flag.
        /// </summary>
        public static void LogPvpCancelMission(int selfCount, int enemyCount, bool isError, string cancelReason, int missionTimeSec)
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEventWithLabelAndValue("pvp", "cancel_mission", "self: " + selfCount + ", enemy: " + enemyCount + ", error: " + isError + ", Reason: " + cancelReason, missionTimeSec);
            GA.API.Design.NewEvent("pvp_cancel_mission self: "+ selfCount + " enemy: " + enemyCount + " isError: " + isError, missionTimeSec);

            if (!isTestLogic())
                EventTracker.LogEvent("pvp_cancel_mission", new Dictionary<string, string> { { "self_count", selfCount + "" }, { "enemy_count", enemyCount + "" }, { "is_error", isError + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("pvp_cancel_mission", new Dictionary<string, string> { { "self_count", selfCount + "" }, { "enemy_count", enemyCount + "" }, { "is_error", isError + "" } });

            DebugLog.LogDebug("Analitycs: Send pvp cancel_mission");
        }

        /// <summary>
        /// The resolution is joined as "&lt;width&gt;x&lt;height&gt;", for example "800x480", and
        /// used as the bridge action and as part of the GA event name.
        /// </summary>
        public static void LogUnsupportedResolution(int width, int height)
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEvent("unsupported_resolution", width + "x" + height);
            GA.API.Design.NewEvent("unsupported_resolution:" + width + "x" + height);

            if (!isTestLogic())
                EventTracker.LogEvent("unsupported_resolution", new Dictionary<string, string> { { "width", width + "" }, { "height", height + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("unsupported_resolution", new Dictionary<string, string> { { "width", width + "" }, { "height", height + "" } });

            DebugLog.LogDebug("Analitycs: Send unsupported resolution value=" + width + "x" + height);
        }

        /// <summary>
        /// The event name depends on the direction. For the bridge, that name is the category, the
        /// new version is the action, the old version is the label, and the value is fixed at 1.
        /// </summary>
        public static void LogAppVersionChange(bool isUpgrade, string oldVersion, string newVersion)
        {
            if (!IsEnabled)
                return;

            string actionName = !isUpgrade ? "app_version_downgrade" : "app_version_upgrade";
            AnalyticsBridge.TrackEventWithLabelAndValue(actionName, newVersion, oldVersion, 1L);
            GA.API.Design.NewEvent(actionName + " oldVersion:" + oldVersion + " newVersion:" + newVersion);

            if (!isTestLogic())
                EventTracker.LogEvent(actionName, new Dictionary<string, string> { { "oldVersion", oldVersion }, { "newVersion", newVersion } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary(actionName, new Dictionary<string, string> { { "oldVersion", oldVersion }, { "newVersion", newVersion } });

            DebugLog.LogDebug("Analitycs: Send " + actionName + " oldVersion:" + oldVersion + " newVersion:" + newVersion);
        }

		/// <summary>
		/// Errors go to the bridge as a non-fatal exception report and to GA as an error-severity
		/// event. EventTracker is not called for errors.
		/// </summary>
		public static void LogError(string message)
		{
            if (!IsEnabled)
                return;

			// The second argument is false, so the report is not flagged as fatal.
			AnalyticsBridge.ReportException(message, false);
			GA.API.Error.NewEvent(GA_Error.SeverityType.error, message);

            if (GALogEnabled)
                game.SendDesignEventWithDictionary("error", new Dictionary<string, string> { { "message", message } });
		}

        /// <summary>
        /// Only EventTracker and the client receive FPS data, under a name built from the location
        /// and the LightMode member name. For example, location "menu" gives
        /// "average_fps_menu.&lt;member&gt;". The location is not passed through
        /// checkEventInformations.
        /// </summary>
        public static void LogAverageFps(string location, LightMode lightMode, float fps, float min, float max)
		{
            if (!IsEnabled)
                return;

			if (!isTestLogic())
				EventTracker.LogEvent("average_fps_" + location + "." + lightMode, new Dictionary<string, string>{{"fps", fps + ""}, {"minFps", min + ""}, {"maxFps", max + ""}});

			if (GALogEnabled)
				game.SendDesignEventWithDictionary("average_fps_" + location + "." + lightMode, new Dictionary<string, string>{{"fps", fps + ""}, {"minFps", min + ""}, {"maxFps", max + ""}});

			DebugLog.LogDebug("Analitycs: Send average fps on location \"" + location + "\" value=" + fps + ", min=" + min + ", max=" + max);
		}

        /// <summary>
        /// The new level is used both as the bridge label text and as the numeric value.
        /// </summary>
        public static void LogTeamLevelUp(int newLevel)
        {
            if (!IsEnabled)
                return;
            AnalyticsBridge.TrackEventWithLabelAndValue("game", "team_level_up", newLevel + "", newLevel);
            GA.API.Design.NewEvent("team_level_up: " + newLevel, newLevel);

            if (!isTestLogic())
                EventTracker.LogEvent("team_level_up", new Dictionary<string, string> { { "level", newLevel + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("team_level_up", new Dictionary<string, string> { { "level", newLevel + "" } });

            DebugLog.LogDebug("Analitycs: Team level up " + newLevel);
        }

        /// <summary>
        /// The quest type is cleaned first, so every sink receives the same space-free string.
        /// </summary>
        public static void LogQuestStart(string questType, int value)
        {
            if (!IsEnabled)
                return;

			// For example, "daily kill\n" becomes "dailykill_".
			questType = checkEventInformations(questType);
			AnalyticsBridge.TrackEventWithLabelAndValue("quest", "started", questType, value);
			GA.API.Design.NewEvent("quest_start: " + questType, value);

			if (!isTestLogic())
				EventTracker.LogEvent("quest", new Dictionary<string, string> { { "state", "started" }, { "type", questType }, { "value", value + "" } });

			if (GALogEnabled)
				game.SendDesignEventWithDictionary("quest", new Dictionary<string, string> { { "state", "started" }, { "type", questType }, { "value", value + "" } });

			DebugLog.LogDebug("Analitycs: Send quest \"" + questType + "\" started");
		}

        /// <summary>
        /// Sends the same data as LogQuestStart with state "completed". Here EventTracker and the
        /// client are called before the bridge and GA.
        /// </summary>
        public static void LogQuestComplete(string questType, int value)
        {
            if (!IsEnabled)
                return;

			questType = checkEventInformations(questType);

			if (!isTestLogic())
				EventTracker.LogEvent("quest", new Dictionary<string, string> { { "state", "completed" }, { "type", questType }, { "value", value + "" } });

			if (GALogEnabled)
				game.SendDesignEventWithDictionary("quest", new Dictionary<string, string> { { "state", "completed" }, { "type", questType }, { "value", value + "" } });

			AnalyticsBridge.TrackEventWithLabelAndValue("quest", "completed", questType, value);
			GA.API.Design.NewEvent("quest_completed: " + questType, value);
			DebugLog.LogDebug("Analitycs: Send quest \"" + questType + "\" completed");
		}

        /// <summary>
        /// The screen name is cleaned first. The second argument turns off only the bridge
        /// TrackScreen call; the GA custom area is set in every case.
        /// </summary>
        public static void LogScreen(string screenName, bool logToBackendAnalitics = true)
        {
            if (!IsEnabled)
                return;

			screenName = checkEventInformations(screenName);

			if (!isTestLogic())
			{
				EventTracker.LogEvent("screen_" + screenName);
				// A page view is recorded together with the screen-specific event, so EventTracker
				// counts one view per call.
				EventTracker.LogPageview();
			}

			if (GALogEnabled)
				game.SendDesignEventWithDictionary("screen", new Dictionary<string, string> { { "name", screenName }});

			if (logToBackendAnalitics)
				AnalyticsBridge.TrackScreen(screenName);
			// Sets the GA area to the latest screen name. Later GA events are presumably grouped
			// under it until the next LogScreen.
			GA.SettingsGA.SetCustomArea(screenName);

			DebugLog.LogDebug("Analitycs: Send screen change to \"" + screenName + "\"");
		}

        /// <summary>
        /// Neither name is cleaned here, so spaces and line breaks reach every sink unchanged.
        /// </summary>
        public static void LogNavigation(string actionName, string sourceName)
        {
            if (!IsEnabled)
                return;

            if (!isTestLogic())
                EventTracker.LogEvent("navigation", new Dictionary<string, string>{{"action", actionName}, {"source", sourceName}});
			if (GALogEnabled)
				game.SendDesignEventWithDictionary("navigation", new Dictionary<string, string>{{"action", actionName}, {"source", sourceName}});
			AnalyticsBridge.TrackEventWithLabel("navigation", actionName, sourceName);
			GA.API.Design.NewEvent("navigation: " + actionName + " from: " + sourceName);
			DebugLog.LogDebug("Analitycs: Send navigation event \"" + actionName + "\" by \"" + sourceName + "\"");
		}

		/// <summary>
		/// Same shape as LogNavigation, under the "ui" category.
		/// </summary>
		public static void LogUiEvent(string actionName, string sourceName)
        {
            if (!IsEnabled)
                return;

            if (!isTestLogic())
                EventTracker.LogEvent("ui", new Dictionary<string, string> { { "action", actionName }, { "source", sourceName } });
			if (GALogEnabled)
				game.SendDesignEventWithDictionary("ui", new Dictionary<string, string> { { "action", actionName }, { "source", sourceName } });
			AnalyticsBridge.TrackEventWithLabel("ui", actionName, sourceName);
			GA.API.Design.NewEvent("ui: " + actionName + " from: " + sourceName);
			DebugLog.LogDebug("Analitycs: Send UI event \"" + actionName + "\" by \"" + sourceName + "\"");
		}

        /// <summary>
        /// Records a debug action under the "debug" category in all four sinks. The action name is
        /// not cleaned.
        /// </summary>
        public static void LogDebugCheat(string actionName)
        {
            if (!IsEnabled)
                return;
            if (!isTestLogic())
                EventTracker.LogEvent("debug", new Dictionary<string, string> { { "action", actionName } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("debug", new Dictionary<string, string> { { "action", actionName } });
            AnalyticsBridge.TrackEvent("debug", actionName);
            GA.API.Design.NewEvent("debug: " + actionName);
            DebugLog.LogDebug("Analitycs: Send cheat event \"" + actionName + "\"");
        }

        /// <summary>
        /// The achievement type is cleaned, then sent to EventTracker and the client as "type" and
        /// to the bridge as the label.
        /// </summary>
        public static void LogAchievementUnlocked(string type)
        {
            if (!IsEnabled)
                return;

            type = checkEventInformations(type);
            if (!isTestLogic())
                EventTracker.LogEvent("achievement_unlocked", new Dictionary<string, string> { { "type", type } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("achievement_unlocked", new Dictionary<string, string> { { "type", type } });
            AnalyticsBridge.TrackEventWithLabel("achievement", "unlocked", type);
            GA.API.Design.NewEvent("achievement: " + type);
            DebugLog.LogDebug("Analitycs: Send achievement unlocked event for \"" + type + "\"");
        }

        /// <summary>
        /// The level goes to the bridge as label text and not as a numeric value.
        /// </summary>
        public static void LogUnitLevelUp(string objectType, int newLevel)
        {
            if (!IsEnabled)
                return;

            objectType = checkEventInformations(objectType);
            if (!isTestLogic())
                EventTracker.LogEvent("levelup_unit", new Dictionary<string, string> { { "type", objectType }, { "level", newLevel + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("levelup_unit", new Dictionary<string, string> { { "type", objectType }, { "level", newLevel + "" } });
            AnalyticsBridge.TrackEventWithLabel("levelup_unit", objectType, newLevel + "");
            GA.API.Design.NewEvent("unit: " + objectType + " new_level: " + newLevel);
            DebugLog.LogDebug("Analitycs: Send unit \"" + objectType + "\" levelup to " + newLevel + " event");
        }

        /// <summary>
        /// Same shape as LogUnitLevelUp, with "skill_levelup_unit" names.
        /// </summary>
        public static void LogSkillLevelUp(string objectType, int newSkillLevel)
        {
            if (!IsEnabled)
                return;

            objectType = checkEventInformations(objectType);
            if (!isTestLogic())
                EventTracker.LogEvent("skill_levelup_unit", new Dictionary<string, string> { { "type", objectType }, { "level", newSkillLevel + "" } });

            if (GALogEnabled)
                game.SendDesignEventWithDictionary("skill_levelup_unit", new Dictionary<string, string> { { "type", objectType }, { "level", newSkillLevel + "" } });
            AnalyticsBridge.TrackEventWithLabel("skill_levelup_unit", objectType, newSkillLevel + "");
            GA.API.Design.NewEvent("unit: " + objectType + " new_skill_level: " + newSkillLevel);
            DebugLog.LogDebug("Analitycs: Send unit \"" + objectType + "\" skilllevelup to " + newSkillLevel + " event");
        }

        /// <summary>
        /// The price is sent as an invariant-culture string to EventTracker and the client. For the
        /// bridge and GA it is rounded to whole integers.
        /// </summary>
        private static void LogBuyEvent(string productId, string title, string category, double price, string currency)
        {
            if (!IsEnabled)
                return;

            if (!isTestLogic())
                EventTracker.LogEvent("buy", new Dictionary<string, string>{{"price", price.ToString(System.Globalization.CultureInfo.InvariantCulture)}, {"currency", currency}, {"title", title }, {"category", category}, {"productId", productId} });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary("buy", new Dictionary<string, string>{{"price", price.ToString(System.Globalization.CultureInfo.InvariantCulture)}, {"currency", currency}, {"title", title }, {"category", category}, {"productId", productId} });

            // Two integer forms of the price. For example, 4.99 gives statisticPrice0 = 5 (whole
            // units) and statisticPrice1 = 499 (hundredths). The double is first cast to float.
            int statisticPrice0 = Mathf.RoundToInt((float)price);
            int statisticPrice1 = Mathf.RoundToInt((float)(price * 100));

            AnalyticsBridge.TrackEventWithLabelAndValue("buy", currency, productId, statisticPrice0);
            // GA receives the hundredths form as its amount, together with the currency.
            GA.API.Business.NewEvent("buy: " + productId, currency, statisticPrice1);
            DebugLog.LogDebug("Analitycs: Send BUY for " + productId + ", currency=" + currency + ", statisticPrice1=" + statisticPrice1);

            // A negative price, or a rounded value that came out negative, is logged with its
            // details and then reported through DebugLog.SendReport after the events have already
            // gone out.
            if (price < 0 || statisticPrice0 < 0 || statisticPrice1 < 0)
            {
                DebugLog.LogDebug("Incorrect price=" + price + " statisticPrice0=" + statisticPrice0 + " statisticPrice1=" + statisticPrice1 + " productId=" + productId);
                DebugLog.SendReport(true, false);
            }
        }

        /// <summary>
        /// The int price is widened to double and passed to LogBuyEvent unchanged.
        /// </summary>
        public static void LogDonateBuy(string productId, string title, string category, int price, string currency)
        {
            if (!IsEnabled)
                return;

            DebugLog.LogDebug("50!SendDonateBuyStatistic(" + productId + ", " + title + ", " + category + ", " + price + ", " + currency + ")");
            LogBuyEvent(productId, title, category, price, currency);
        }

        /// <summary>
        /// Records the transaction and its single item through the bridge, then logs the same sale
        /// as a buy event. The store name is chosen from the runtime platform and defaults to
        /// "Unknown".
        /// </summary>
        public static void LogRealMoneyTransaction(string transactionId, double price, string currency, string itemType, string category, string itemId)
        {
            if (!IsEnabled)
                return;

            string store = "Unknown";
            if (Application.platform == RuntimePlatform.Android) store = "GooglePlay";
            else if (Application.platform == RuntimePlatform.IPhonePlayer) store = "AppleAppStore";

			// The fourth argument is price times 0.3, for example 10 gives about 3. The fifth
			// argument is fixed at zero.
			AnalyticsBridge.TrackPurchaseTransaction(transactionId, store, price, price * 0.3f, 0d, currency);
            // Reports exactly one unit of the item under the same transaction id.
            AnalyticsBridge.TrackPurchaseItem(transactionId, itemType, itemId, category, price, 1, currency);
			DebugLog.LogDebug("Analitycs: Send realmoney transaction for " + itemId);

			// The item id becomes the product id and the item type becomes the title in the buy
			// event.
			LogBuyEvent(itemId, itemType, category, price, currency);
		}

        /// <summary>
        /// Category and label are fixed. Only the action string and the value vary between calls.
        /// </summary>
        public static void LogGiftBox(string action, int value)
        {
            if (!IsEnabled)
                return;

            string category = "gifts";
            string label = "giftbox";

            if (!isTestLogic())
                EventTracker.LogEvent(category, new Dictionary<string, string> { { "state", action }, { "type", label }, { "value", value + "" } });
            if (GALogEnabled)
                game.SendDesignEventWithDictionary(category, new Dictionary<string, string> { { "state", action }, { "type", label }, { "value", value + "" } });

			AnalyticsBridge.TrackEventWithLabelAndValue(category, action, label, value);
            GA.API.Design.NewEvent(category + "_" + action + ": " + label, value);
			DebugLog.LogDebug("Analitycs: Send category=" + category + ", action=" + action + ", label=" + label + ", value=" + value);
		}

        /// <summary>
        /// The interval is keyed by "level_load_time" alone, so starting a second level before the
        /// first ends overwrites the first start time.
        /// </summary>
        public static void StartLevelLoadTime(string level)
        {
            LogGAEventsStartTime("level_load_time", level);
        }

        /// <summary>
        /// Ends the interval started by StartLevelLoadTime. The level name is sent only as the
        /// label.
        /// </summary>
        public static void EndLevelLoadTime(string level)
        {
            LogGAEventsEndTime("level_load_time", level);
        }

        /// <summary>
        /// Uses the fixed label "full_cache" for both the start and the end, so only one cache
        /// download interval can be open at a time.
        /// </summary>
        public static void StartCacheDownload()
        {
            LogGAEventsStartTime("cache_download", "full_cache");
        }

        public static void EndCacheDownload()
        {
            LogGAEventsEndTime("cache_download", "full_cache");
        }

        /// <summary>
        /// Uses the label-less overload, so EventTracker receives a start event with no data.
        /// </summary>
        public static void StartMissionTime()
        {
            if (!IsEnabled)
                return;
            LogGAEventsStartTime("mission_time");
        }

        /// <summary>
        /// Elapsed time comes from GetGAEventTimeMs and is 0 if StartMissionTime was never called.
        /// The start entry is kept, so a second end measures from the same start.
        /// </summary>
        public static void EndMissionTime(bool success, string missionType, string missionTask)
        {
            if (!IsEnabled)
                return;

            missionType = checkEventInformations(missionType);
            missionTask = checkEventInformations(missionTask);
            // Picks the result-specific interval name, which is sent alongside the generic
            // "mission_time" interval.
            string missionResultTime = !success ? "mission_fail_time" : "mission_complete_time";
            Int64 timeMs = GetGAEventTimeMs("mission_time");

            if (!isTestLogic())
                EventTracker.StopEvent("mission_time", new Dictionary<string, string>{{"type", missionType}, {"task", missionTask}, {"success", !success ? "NO" : "YES"}});
			if (GALogEnabled)
				game.SendDesignEventWithDictionary("mission_time", new Dictionary<string, string>{{"type", missionType}, {"task", missionTask}, {"success", !success ? "NO" : "YES"}, {"mission_time", timeMs + ""}});

			// The same elapsed time is reported twice, once under the result-specific name and
			// once under "mission_time".
			AnalyticsBridge.TrackInterval(missionResultTime, missionType, timeMs);
			AnalyticsBridge.TrackInterval("mission_time", missionType, timeMs);
			GA.API.Design.NewEvent("mission_time: " + missionType + " type: " + missionTask, timeMs);
			DebugLog.LogDebug("Analitycs: End interval \"mission_time\"");
		}

        /// <summary>
        /// Records the start tick even when an earlier start of the same type was never ended,
        /// which replaces the earlier one.
        /// </summary>
        private static void LogGAEventsStartTime(string eventType)
        {
            if (!IsEnabled)
                return;
            startIntervalTime[eventType] = DateTime.UtcNow.Ticks;
            if (!isTestLogic())
                EventTracker.StartEvent(eventType);

            DebugLog.LogDebug("Analitycs: Start interval " + eventType);
        }

        /// <summary>
        /// Same as the one-argument overload, but the cleaned label is attached to the EventTracker
        /// start event as "type".
        /// </summary>
        private static void LogGAEventsStartTime(string eventType, string eventLabel)
        {
            if (!IsEnabled)
                return;
            eventLabel = checkEventInformations(eventLabel);
            startIntervalTime[eventType] = DateTime.UtcNow.Ticks;
            if (!isTestLogic())
                EventTracker.StartEvent(eventType, new Dictionary<string, string>{{"type", eventLabel}});

            DebugLog.LogDebug("Analitycs: Start interval " + eventType);
        }

        /// <summary>
        /// If no start was ever recorded for eventType, it only logs an error and sends nothing.
        /// The stored start is kept after sending.
        /// </summary>
        private static void LogGAEventsEndTime(string eventType, string eventLabel)
        {
            if (!IsEnabled)
                return;

            eventLabel = checkEventInformations(eventLabel);
            if (startIntervalTime.ContainsKey(eventType))
            {
                if (!isTestLogic())
                    EventTracker.StopEvent(eventType, new Dictionary<string, string>{{"type", eventLabel}});
				// Ticks are 100 ns, so dividing by 10000 gives milliseconds. For example,
				// 25,000,000 ticks is 2500 ms. Each sink reads DateTime.UtcNow on its own, so the
				// three values can differ slightly.
				if (GALogEnabled)
					game.SendDesignEventWithDictionary(eventType, new Dictionary<string, string>{{"type", eventLabel}, {"time", (DateTime.UtcNow.Ticks - startIntervalTime[eventType]) / 10000L + ""}});
                AnalyticsBridge.TrackInterval(eventType, eventLabel, (DateTime.UtcNow.Ticks - startIntervalTime[eventType]) / 10000L);
				// GA gets the elapsed time as a float in milliseconds, so the fractional part of
				// the tick difference is kept.
				GA.API.Design.NewEvent(eventType + ": " + eventLabel, (DateTime.UtcNow.Ticks - startIntervalTime[eventType]) / 10000f);
				DebugLog.LogDebug("Analitycs: End interval " + eventType);
			}else
            {
				DebugLog.LogError("Analitycs: Can't send interval " + eventType + ": Not started");
            }
		}

        /// <summary>
        /// Returns the milliseconds since the recorded start of eventType. It returns 0 when
        /// analytics is disabled or the type was never started.
        /// </summary>
        private static Int64 GetGAEventTimeMs(string eventType)
        {
            if (!IsEnabled)
                return 0;

            if (startIntervalTime.ContainsKey(eventType))
            {
                return (DateTime.UtcNow.Ticks - startIntervalTime[eventType]) / 10000L;
            }else
            {
                return 0;
            }
        }

        /// <summary>
        /// The label is "firsttime" or "secondary". SendEvent handles the enabled check.
        /// </summary>
        public static void LogStartScreen(bool firstTime) { SendEvent("navigation", "open_startscreen", !firstTime ? "secondary" : "firsttime"); }

        public static void LogTutorialOpen(bool firstTime)
        {
            SendEvent("navigation", "open_tutorial", !firstTime ? "secondary" : "firsttime");
            // The screen name has no separator before the suffix. For example, firstTime true
            // gives "open_tutorialfirsttime".
            LogScreen("open_tutorial" + (!firstTime ? "secondary" : "firsttime"), true);
        }

        public static void LogTutorialStart(string tutorialPhaze)
        {
            // The phase name becomes the action and is not cleaned here. LogScreen cleans its own
            // copy, so a phase with spaces has them removed only in the screen name.
            SendEvent("tutorial", tutorialPhaze, "started");
            LogScreen("tutorial_" + tutorialPhaze + "_started", true);
        }

        public static void LogTutorialFinish(string tutorialPhaze, int activeSteps)
        {
			// The value is null, so the step count reaches EventTracker and the client only
			// through the extra "steps" entry.
			SendEvent("tutorial", tutorialPhaze, "finished", null, new Dictionary<string, string>{{"steps", activeSteps + ""}});
			LogScreen("tutorial_" + tutorialPhaze + "_finished", true);
		}

        public static void LogTutorialTry(string tutorialPhaze, int tryTime)
        {
            // The attempt number is part of the label, for example "try_2", and not a numeric
            // value.
            SendEvent("tutorial", tutorialPhaze, "try_" + tryTime);
            LogScreen("tutorial_" + tutorialPhaze + "_try_" + tryTime, true);
        }

        public static void LogPlayOpen()
        {
            SendEvent("navigation", "open_play", "firsttime");
        }

        /// <summary>
        /// Builds the action from the cleaned category and the label. The given action is then
        /// passed in as the label. For example, ("pvp", "start", "arena") sends category
        /// "navigation", action "gamestart_pvp__arena" and label "start".
        /// </summary>
        public static void LogGameStart(string eventCategory, string eventAction, string eventLabel, int? eventValue = null, Dictionary<string, string> additionalParams = null)
        {
			eventCategory = checkEventInformations(eventCategory);
			SendEvent("navigation", "gamestart_" + eventCategory + (eventLabel == null ? "" : "__" + eventLabel), eventAction, eventValue, additionalParams);
		}

        /// <summary>
        /// The amount goes as the numeric value and the source as the label.
        /// </summary>
        public static void LogDonateIncrease(int donateIncWithBonuses, string source)
        {
            SendEvent("global", "donate_increase", source, donateIncWithBonuses);
        }

        public static void LogDonateDecrease(int donateDecWithBonuses, string source)
        {
            SendEvent("global", "donate_decrease", source, donateDecWithBonuses);
        }

        /// <summary>
        /// The mission id is the action, with no label and a fixed value of 1. So EventTracker and
        /// the client get "mission_&lt;id&gt;" with {"value": "1"}.
        /// </summary>
        public static void LogMission(string missionId)
        {
            SendEvent("mission", missionId, null, 1);
        }

        /// <summary>
        /// Sends one event to every sink. When value, label or extra data is present, they are
        /// merged into one dictionary, and otherwise a bare event name is sent. The caller's
        /// dictionary is changed in place: "value" and "label" are added when absent, and "label"
        /// is removed afterwards.
        /// </summary>
        public static void SendEvent(string eventCategory, string eventAction, string eventLabel = null, int? eventValue = null, Dictionary<string, string> additionalParams = null)
        {
            if (!IsEnabled)
            {
                // When disabled, editor runs still print what would have been sent, so calls can
                // be traced without sending anything.
                if (Application.isEditor)
                {
                    DebugLog.LogDebug("Analitycs: Send " + eventCategory + "_" + eventAction + (eventLabel == null ? "" : ": " + eventLabel));
                }

                return;
            }

            // A value chooses the bridge and GA overloads that take a number. Without one, the
            // label-only overloads are used, with a possibly null label.
            if (eventValue != null)
            {
                AnalyticsBridge.TrackEventWithLabelAndValue(eventCategory, eventAction, eventLabel, eventValue.Value);
                GA.API.Design.NewEvent(eventCategory + "_" + eventAction + (eventLabel == null ? "" : ": " + eventLabel), eventValue.Value);
            }
            else
            {
                AnalyticsBridge.TrackEventWithLabel(eventCategory, eventAction, eventLabel);
                GA.API.Design.NewEvent(eventCategory + "_" + eventAction + (eventLabel == null ? "" : ": " + eventLabel));
            }

            // For example, a label of "firsttime" with no value or extra data produces the
            // dictionary {"label": "firsttime"} and not a bare event.
            if (additionalParams != null || eventValue != null || eventLabel != null)
            {
                if (additionalParams == null)
                    additionalParams = new Dictionary<string, string>();

                if (eventValue != null)
                {
                    // A key the caller already set wins over the value and label arguments.
                    if(!additionalParams.ContainsKey("value"))
                        additionalParams["value"] = eventValue.Value + "";
                }

                if (eventLabel != null)
                {
                    if(!additionalParams.ContainsKey("label"))
                        additionalParams["label"] = eventLabel;
                }

				if (!isTestLogic())
					EventTracker.LogEvent(eventCategory + "_" + eventAction, additionalParams);
				if (GALogEnabled)
					game.SendDesignEventWithDictionary(eventCategory + "_" + eventAction, additionalParams);
			}else
            {
                if (!isTestLogic())
                    EventTracker.LogEvent(eventCategory + "_" + eventAction);

                if (GALogEnabled)
                    game.SendDesignEvent(eventCategory + "_" + eventAction);
            }

            // The label is dropped before the debug text is built, because it is already printed
            // after the colon. A "value" entry stays in the dictionary and is printed.
            if (additionalParams != null)
                additionalParams.Remove("label");

            string addParams = "";
            // For example, {"value": "1"} gives " (value: 1)", and an empty dictionary gives no
            // suffix.
            if (additionalParams != null && additionalParams.Count > 0)
            {
                addParams += " (";
                bool firstParam = true;
                foreach(var pair in additionalParams)
                {
                    if (!firstParam)
                        addParams += ", ";

                    firstParam = false;
                    addParams += pair.Key + ": " + pair.Value;
                }
                addParams += ")";
            }

            DebugLog.LogDebug("Analitycs: Send " + eventCategory + "_" + eventAction + (eventLabel == null ? "" : ": " + eventLabel) + addParams);
        }

		/// <summary>
		/// Makes a string fit for use as an event name or label. Null becomes an empty string,
		/// spaces are removed, and newline and carriage-return characters become underscores. For
		/// example, "Quest A\r\n" becomes "QuestA__". Tabs and other characters are kept.
		/// </summary>
		private static string checkEventInformations(string str)
		{
			if (str == null)
				str = "";

			return str.Replace(" ", "").Replace("\n", "_").Replace("\r", "_");
		}
	}
}
