/*
 * Reads key=value settings from up to three Unity text resources and exposes them through typed
 * getters. The first read of any setting loads config.override, config.personal and config, in
 * that order, into one dictionary. A key keeps the value from the first resource that defines it,
 * so override beats personal, and personal beats config. Each typed getter gets the raw text
 * through GetRaw and parses it as a string, int, float or bool. An absent key gives the getter's
 * default, and so does unparsable text for ints and floats. The table is built once and never
 * reloaded; DefaultLanguage and IsDebugBuildCached also cache their own answers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Core;
using UnityEngine;

namespace App
{
	public static class GameConfig
	{
		/// <summary>
		/// Fallback for ZoomSpeed when the key is absent or its value is not a number.
		/// </summary>
		private const float DefaultZoomSpeed = 1f;

		/// <summary>
		/// Maps each key to its trimmed raw value and is filled by EnsureLoaded; null means nothing
		/// has been loaded yet, which every read checks.
		/// </summary>
		private static Dictionary<string, string> settings;

		/// <summary>
		/// Null until DefaultLanguage first runs; after that it holds that answer for the rest of
		/// the process.
		/// </summary>
		private static SystemLanguage? defaultLanguage;

		/// <summary>
		/// Holds the DebugBuild flag once IsDebugBuildCached has read it; IsDebugBuild ignores this
		/// field and reads the table each time.
		/// </summary>
		private static bool? isDebugBuild;

		/// <summary>
		/// Builds one text line per setting, showing how the same raw value reads through each
		/// typed getter. A float column of NaN means the text is not a number, and in that case the
		/// int column shows 0.
		/// </summary>
		public static string DumpSettings()
		{
			// Loading first makes sure settings is non-null before it is enumerated.
			EnsureLoaded();
			StringBuilder stringBuilder = new StringBuilder();
			Dictionary<string, string>.Enumerator enumerator = settings.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, string> current = enumerator.Current;
					stringBuilder.AppendFormat("Name={0} as string={1} as bool={2} as float={3} as int={4}\n", new object[]
					{
						current.Key,
						GetString(current.Key, null),
						GetBool(current.Key, false),
						GetFloat(current.Key, float.NaN),
						GetInt(current.Key, 0)
					});
				}
			}
			finally
			{
				enumerator.Dispose();
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Turns each two-character backslash-n sequence into a real line break, because the loader
		/// splits on newlines and a value cannot otherwise span lines. An absent key gives
		/// defaultValue, but a key with an empty value gives the empty string.
		/// </summary>
		private static string GetString(string key, string defaultValue = null)
		{
			string text = GetRaw(key);
			return (text == null) ? defaultValue : text.Replace("\\n", "\n");
		}

		/// <summary>
		/// Tries an integer first, then a float rounded down. Example: "12" gives 12, "2.7" gives
		/// 2, "-2.5" gives -3 and "abc" gives defaultValue.
		/// </summary>
		private static int GetInt(string key, int defaultValue = 0)
		{
			string text = GetRaw(key);
			int result = defaultValue;
			if (text != null)
			{
				if (!int.TryParse(text, out result))
				{
					float f;
					if (float.TryParse(text, out f))
					{
						result = Mathf.FloorToInt(f);
					}
					else
					{
						// The failed int.TryParse has already set result to 0, so the default has
						// to be put back here.
						result = defaultValue;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A NaN default lets callers tell an absent or unparsable value apart from an explicit 0.
		/// </summary>
		private static float GetFloat(string key, float defaultValue = float.NaN)
		{
			string text = GetRaw(key);
			float result = defaultValue;
			if (text != null && !float.TryParse(text, out result))
			{
				// Puts back the default that the failed TryParse overwrote with 0.
				result = defaultValue;
			}
			return result;
		}

		/// <summary>
		/// Accepts several spellings, tried in order: true or false in any case, then an integer (0
		/// is false, anything else true), then a float (anything but NaN is true, so "0.0" is
		/// true), and last YES in any case. Only an absent key gives defaultValue. A present value
		/// that matches none of these, even an empty one, gives false even when the default is
		/// true.
		/// </summary>
		private static bool GetBool(string key, bool defaultValue = false)
		{
			string text = GetRaw(key);
			bool result = defaultValue;
			if (text != null && !bool.TryParse(text, out result))
			{
				int intValue;
				if (int.TryParse(text, out intValue))
				{
					result = (intValue != 0);
				}
				else
				{
					float f;
					if (float.TryParse(text, out f))
					{
						result = !float.IsNaN(f);
					}
					else
					{
						result = (text.ToUpperInvariant() == "YES");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the stored text with no unescaping or parsing, or null when no loaded resource
		/// defines the key. Keys match exactly, including case.
		/// </summary>
		public static string GetRaw(string key)
		{
			EnsureLoaded();
			return (!settings.ContainsKey(key)) ? null : settings[key];
		}

		private static void EnsureLoaded()
		{
			// Loading happens only once; every later call returns here.
			if (settings != null)
			{
				return;
			}
			settings = new Dictionary<string, string>();
			// The order sets precedence: ParseConfig keeps the first value it sees for a key, so
			// config.override wins over the same key in config.personal or config.
			string[] array = new string[]
			{
				"config.override",
				"config.personal",
				"config"
			};
			string[] array2 = array;
			foreach (string resourceName in array2)
			{
				TextAsset textAsset = (TextAsset)Resources.Load(resourceName, typeof(TextAsset));
				// A resource that does not exist is skipped, so any of the three may be missing;
				// with none present, every getter returns its default.
				if (textAsset != null)
				{
					ParseConfig(textAsset.text);
				}
			}
		}

		/// <summary>
		/// Adds one setting for each line of the form key = value. Example: the line "  ZoomSpeed =
		/// 1.5 " stores key ZoomSpeed with value 1.5.
		/// </summary>
		private static void ParseConfig(string content)
		{
			if (content == null)
			{
				return;
			}
			string[] array = content.Split(new char[]
			{
				'\n'
			});
			string[] array2 = array;
			foreach (string text in array2)
			{
				// Trim also removes a trailing carriage return, which splitting Windows line
				// endings on the newline alone would leave behind.
				string text2 = text.Trim();
				// Lines starting with ;, # or // are comments.
				if (!text2.StartsWith(";") && !text2.StartsWith("#") && !text2.StartsWith("//"))
				{
					int num = text2.IndexOf("=");
					// Lines with no =, or starting with it, are ignored. Only the first = splits
					// the line, so a value may itself contain = signs.
					if (num > 0)
					{
						string text3 = text2.Substring(0, num).Trim();
						string value = text2.Substring(num + 1).Trim();
						// Within one resource too, the first definition of a key wins and later
						// duplicates are dropped.
						if (text3 != "" && !settings.ContainsKey(text3))
						{
							settings.Add(text3, value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts from the language the platform reports and replaces it with the DefaultLanguage
		/// setting when that setting parses as a SystemLanguage name, for example DefaultLanguage =
		/// German. An unparsable value is logged and the platform language stays. The answer is
		/// worked out only on the first call.
		/// </summary>
		public static SystemLanguage DefaultLanguage()
		{
			if (!defaultLanguage.HasValue)
			{
				defaultLanguage = new SystemLanguage?(Platform.GetSystemLanguage());
				string value = GetString("DefaultLanguage", null);
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						defaultLanguage = new SystemLanguage?((SystemLanguage)((int)Enum.Parse(typeof(SystemLanguage), value)));
					}
					catch (Exception)
					{
						Debug.LogError("Bad config parameter value DefaultLanguage = " + value);
					}
				}
			}
			return defaultLanguage.Value;
		}

		/// <summary>
		/// Reads DebugBuild once and reuses it; IsDebugBuild gives the same value but looks it up
		/// on every call.
		/// </summary>
		public static bool IsDebugBuildCached()
		{
			if (!isDebugBuild.HasValue)
			{
				isDebugBuild = new bool?(GetBool("DebugBuild", false));
			}
			return isDebugBuild.Value;
		}

		public static bool AllowAnalyticsInEditor()
		{
			return GetBool("AllowAnalitycsInEditor", false);
		}

		public static bool AllowInfinario()
		{
			return GetBool("AllowInfinario", false);
		}

		public static bool IsDebugBuild()
		{
			return GetBool("DebugBuild", false);
		}

		public static bool AllowScreenshotInReport()
		{
			return GetBool("AllowScreenshotInReport", false);
		}

		public static bool ForceUnityPvpApi()
		{
			return GetBool("ForceUnityPvPApi", false);
		}

		public static bool AllowUnityMultiplayer()
		{
			return GetBool("AllowUnityMultiplayer", false);
		}

		public static bool UnityMultiplayerEncrypt()
		{
			return GetBool("UnityMultiplayerEncrypt", false);
		}

		public static bool ForceCloudSupport()
		{
			return GetBool("ForceCloudSupport", false);
		}

		public static bool ShowCameraCenter()
		{
			return GetBool("ShowCameraCenter", false);
		}

		public static bool AllowChartboost()
		{
			return GetBool("AllowChartboost", false);
		}

		public static bool SkipFightLoad()
		{
			return GetBool("SkipFightLoad", false);
		}

		public static bool CanSkipChapters()
		{
			return GetBool("CanSkipChapters", false);
		}

		public static bool AlwaysShowLanguageWindow()
		{
			return GetBool("AllwaysShowLangWidow", false);
		}

		public static bool TestingCheckpoints()
		{
			return GetBool("TestingCheckpoints", false);
		}

		public static bool TestingKingOfTheCastle()
		{
			return GetBool("TestingKingOfTheCastle", false);
		}

		public static bool TestingModes()
		{
			return GetBool("TestingModes", false);
		}

		public static bool ShowFpsInfo()
		{
			return GetBool("ShowFPSInfo", false);
		}

		public static bool DebugUseCloud()
		{
			return GetBool("DebugUseCloud", false);
		}

		public static bool UseCloudDefault()
		{
			return GetBool("UseCloudDefault", false);
		}

		public static bool DebugPvp()
		{
			return GetBool("DebugPvP", false);
		}

		public static bool IgnoreTutorialPause()
		{
			return GetBool("IgnoreTutorialPause", false);
		}

		public static bool TutorialAutoShowHelp()
		{
			return GetBool("TutorialAutoShowHelp", false);
		}

		public static bool ShowDebugButtons()
		{
			return GetBool("ShowDebugButtons", false);
		}

		public static bool QuickKill()
		{
			return GetBool("QuickKill", false);
		}

		public static bool IsAutoFightDebug()
		{
			return GetBool("IsAutoFightDebug", false);
		}

		public static bool IgnoreLogin()
		{
			return GetBool("IgnoreLogin", false);
		}

		public static bool AlwaysShowTitles()
		{
			return GetBool("AlwaysShowTitles", false);
		}

		/// <summary>
		/// The only flag here that defaults to on when its key is absent; a present value that does
		/// not parse still turns it off.
		/// </summary>
		public static bool AllowTitles()
		{
			return GetBool("AllowTitles", true);
		}

		public static bool ShowJumpingTutorial()
		{
			return GetBool("ShowJumpingTutorial", false);
		}

		public static bool DebugPvpPlatoonView()
		{
			return GetBool("DebugPVPPlatoonView", false);
		}

		public static bool DebugPvpMapView()
		{
			return GetBool("DebugPVPMapView", false);
		}

		public static bool TestPvp()
		{
			return GetBool("TestPVP", false);
		}

		public static bool TestFbShare()
		{
			return GetBool("TestFbShare", false);
		}

		public static bool ShowDebugInfo()
		{
			return GetBool("ShowDebugInfo", false);
		}

		public static bool IsMultiplayerDebug()
		{
			return GetBool("IsMultiplayerDebug", false);
		}

		public static bool AllowSendSave()
		{
			return GetBool("AllowSendSave", false);
		}

		public static bool UseAiDebugBook()
		{
			return GetBool("AI_UseDebugBook", false);
		}

		/// <summary>
		/// The key is the fixed prefix followed by the target's ResolvedSuffix, so each target can
		/// set its own flag.
		/// </summary>
		public static bool IsAdvertisingIdEnabled(PlatformTarget target)
		{
			return GetBool("GoogleAnalitycsEnableAdvertisingId" + target.ResolvedSuffix, false);
		}

		public static bool AdsFirstShow()
		{
			return GetBool("AdsFirstShow", false);
		}

		public static bool AllowUnityAds()
		{
			return GetBool("AllowUnityAds", false);
		}

		public static bool FbSupported()
		{
			return GetBool("FbSupported", false);
		}

		public static bool FbSupportedInEditor()
		{
			return GetBool("FbSupportedInEditor", false);
		}

		public static bool GiftsSupported()
		{
			return GetBool("GiftsSupported", false);
		}

		/// <summary>
		/// Falls back to DefaultZoomSpeed, which is 1, unlike the other float getters, which fall
		/// back to NaN.
		/// </summary>
		public static float ZoomSpeed()
		{
			return GetFloat("ZoomSpeed", DefaultZoomSpeed);
		}

		/// <summary>
		/// Returns NaN when the key is unset or unparsable, and so do the float getters that
		/// follow.
		/// </summary>
		public static float ResolutionMultiplier()
		{
			return GetFloat("ResolutionMultiplier", float.NaN);
		}

		public static float OverrideDpi()
		{
			return GetFloat("OverrideDpi", float.NaN);
		}

		public static float OutlineHeight()
		{
			return GetFloat("OutlineHeight", float.NaN);
		}

		public static float ShotQuakeAmplitude()
		{
			return GetFloat("ShotQuakeAmplitude", float.NaN);
		}

		public static float ShotOneQuakeDuration()
		{
			return GetFloat("ShotOneQuakeDuration", float.NaN);
		}

		public static float ShotQueueQuakeDuration()
		{
			return GetFloat("ShotQueueQuakeDuration", float.NaN);
		}

		public static int LogSendTarget()
		{
			return GetInt("LogSendTarget", 0);
		}

		public static int GoogleAnalyticsDispatchPeriod()
		{
			return GetInt("GoogleAnalyticsDispatchPeriod", 120);
		}

		public static int UnityMultiplayerServerPort()
		{
			return GetInt("UnityMultiplayerServerPort", 0);
		}

		public static int UnityMultiplayerTeamLevelMaxDiff()
		{
			return GetInt("UnityMultiplayerTeamLevelMaxDiff", 5);
		}

		public static int MaxTeamLevelForExclusivePvPGroup()
		{
			return GetInt("MaxTeamLevelForExclusivePvPGroup", 0);
		}

		/// <summary>
		/// With no entries, each Min getter and its Max getters return the same default (45, 10 or
		/// 90), so the pitch, distance and field-of-view ranges collapse to a single value.
		/// </summary>
		public static int PitchAngleMin()
		{
			return GetInt("PitchAngleMin", 45);
		}

		public static int DistanceMin()
		{
			return GetInt("DistanceMin", 10);
		}

		public static int FovMin()
		{
			return GetInt("FOVMin", 90);
		}

		public static int PitchAngleMax()
		{
			return GetInt("PitchAngleMax", 45);
		}

		public static int DistanceMax()
		{
			return GetInt("DistanceMax", 10);
		}

		public static int FovMax()
		{
			return GetInt("FOVMax", 90);
		}

		public static int PitchAngleMax2()
		{
			return GetInt("PitchAngleMax2", 45);
		}

		public static int DistanceMax2()
		{
			return GetInt("DistanceMax2", 10);
		}

		public static int FovMax2()
		{
			return GetInt("FOVMax2", 90);
		}

		public static int PitchAngleMinPhone()
		{
			return GetInt("PitchAngleMinPhone", 45);
		}

		public static int DistanceMinPhone()
		{
			return GetInt("DistanceMinPhone", 10);
		}

		public static int PitchAngleMaxPhone()
		{
			return GetInt("PitchAngleMaxPhone", 45);
		}

		public static int DistanceMaxPhone()
		{
			return GetInt("DistanceMaxPhone", 10);
		}

		public static int PitchAngleMax2Phone()
		{
			return GetInt("PitchAngleMax2Phone", 45);
		}

		public static int DistanceMax2Phone()
		{
			return GetInt("DistanceMax2Phone", 10);
		}

		public static int HighlightMinPitchAngle()
		{
			return GetInt("HighlightMinPitchAngle", 45);
		}

		public static int ConflictWindowCommonFontSize()
		{
			return GetInt("ConflictWindowCommonFontSize", 24);
		}

		public static int ConflictWindowInfoFontSize()
		{
			return GetInt("ConflictWindowInfoFontSize", 22);
		}

		public static int ConflictWindowButtonFontSize()
		{
			return GetInt("ConflictWindowButtonFontSize", 24);
		}

		public static int ConflictWindowButtonWidth()
		{
			return GetInt("ConflictWindowButtonWidth", 200);
		}

		public static int ConflictWindowButtonHeight()
		{
			return GetInt("ConflictWindowButtonHeight", 50);
		}

		public static int TargetFps()
		{
			// When the key is absent, gives 60 on the iPhone player and -1 on every other
			// platform.
			return GetInt("TargetFPS", (Application.platform != RuntimePlatform.IPhonePlayer) ? (-1) : 60);
		}

		/// <summary>
		/// Looks up FontSize followed by size, for example FontSizeLarge for "Large". If that key
		/// is absent or unparsable, it falls back to FontSizeNormal, then to 0. The fallback lookup
		/// runs on every call, even when the specific key exists.
		/// </summary>
		public static int GetFontSize(string size)
		{
			return GetInt("FontSize" + size, GetInt("FontSizeNormal", 0));
		}

		public static int GiftsToOpenFreePerDay()
		{
			return GetInt("GiftsToOpenFreePerDay", 0);
		}

		public static int GiftOpenPrice()
		{
			return GetInt("GiftOpenPrice", 0);
		}

		public static int LootBuyPrice()
		{
			return GetInt("LootBuyPrice", 0);
		}

		public static int DropBoxHealthRecovery()
		{
			return GetInt("DropBoxHealthRecovery", 0);
		}

		public static int MaxAntiEnergy()
		{
			return GetInt("MaxAntiEnergy", 0);
		}

		public static int AntiEnergyPerMission()
		{
			return GetInt("AntiEnergyPerMission", 0);
		}

		public static int AntiEnergyDecreasePeriod()
		{
			return GetInt("AntiEnergyDecreasePeriod", 0);
		}

		public static int AntiEnergyDangerPeriod()
		{
			return GetInt("AntiEnergyDangerPeriod", 0);
		}

		public static int LevelUpTeamAddDonate()
		{
			return GetInt("LevelUpTeamAddDonate", 0);
		}

		public static int PrizeFightCooldownHours()
		{
			return GetInt("PrizeFightCooldownHours", 0);
		}

		public static int DropXpLevelPlus2()
		{
			return GetInt("DropXpLevelPlus2", 0);
		}

		public static int DropXpLevelPlus1()
		{
			return GetInt("DropXpLevelPlus1", 0);
		}

		public static int DropXpLevelZero()
		{
			return GetInt("DropXpLevelZero", 0);
		}

		public static int TeamXpByMission()
		{
			return GetInt("TeamXpByMission", 0);
		}

		public static int HitpointsByLevelFighter()
		{
			return GetInt("HitpointsByLevelFighter", 0);
		}

		public static int HitpointsByLevelSniper()
		{
			return GetInt("HitpointsByLevelSniper", 0);
		}

		public static int HitpointsByLevelSupport()
		{
			return GetInt("HitpointsByLevelSupport", 0);
		}

		public static int HitpointsByLevelTank()
		{
			return GetInt("HitpointsByLevelTank", 0);
		}

		public static int DamagePercentByLevel()
		{
			return GetInt("DamagePercentByLevel", 0);
		}

		public static int DropXpLevelMinus1()
		{
			return GetInt("DropXpLevelMinus1", 0);
		}

		public static int DropXpLevelMinus2()
		{
			return GetInt("DropXpLevelMinus2", 0);
		}

		public static int OverwatchPlusHitrate()
		{
			return GetInt("OverwatchPlusHitrate", 0);
		}

		public static string IosTestFlightAppId()
		{
			return GetString("iOSTestFlightAppId", null);
		}

		public static string IosInAppSkuPrefix()
		{
			return GetString("IosInAppSkuPrefix", null);
		}

		/// <summary>
		/// The key is GameAnalyticsGK followed by the suffix, so different suffixes select
		/// different entries; the secret-key, tracker and app-id getters below build their keys the
		/// same way.
		/// </summary>
		public static string GetGameAnalyticsGameKey(string suffix)
		{
			return GetString("GameAnalyticsGK" + suffix, null);
		}

		public static string GetGameAnalyticsSecretKey(string suffix)
		{
			return GetString("GameAnalyticsSK" + suffix, null);
		}

		public static string ApplicationId()
		{
			return GetString("ApplicationId", null);
		}

		public static string AdvancedLogUrl()
		{
			return GetString("AdvancedLogUrl", null);
		}

		public static string LogSendUrl()
		{
			return GetString("LogSendURL", null);
		}

		public static string AppSignature()
		{
			return GetString("AppSignature", null);
		}

		public static string VersionCheckUrlPlay()
		{
			return GetString("VersionCheckUrl_play", null);
		}

		public static string VersionCheckUrlCypay()
		{
			return GetString("VersionCheckUrl_cypay", null);
		}

		public static string VersionCheckUrlAmazon()
		{
			return GetString("VersionCheckUrl_amazon", null);
		}

		public static string GooglePlayLeaderboardId()
		{
			return GetString("GooglePlayLeadersboardId", null);
		}

		public static string GameCenterLeaderboardId()
		{
			return GetString("GameCenterLeadersboardId", null);
		}

		public static string UnityMultiplayerGameTypePrefixCypay()
		{
			return GetString("UnityMultiplayerGameTypePrefix_Cypay", null);
		}

		public static string UnityMultiplayerGameTypePrefixAmazon()
		{
			return GetString("UnityMultiplayerGameTypePrefix_Amazon", null);
		}

		public static string UnityMultiplayerGameTypePrefixDebug()
		{
			return GetString("UnityMultiplayerGameTypePrefix_Debug", null);
		}

		public static string FlurryAndroidKey()
		{
			return GetString("FlurryAndroidKey", null);
		}

		public static string FlurryAmazonKey()
		{
			return GetString("FlurryAmazonKey", null);
		}

		public static string FlurryIosKey()
		{
			return GetString("FlurryIOSKey", null);
		}

		public static string FacebookPictureUrl()
		{
			return GetString("FacebookPictureURL", null);
		}

		public static string FacebookObjectUrl()
		{
			return GetString("FacebookObjectURL", null);
		}

		public static string FacebookNamespace()
		{
			return GetString("FacebookNamespace", null);
		}

		public static string FacebookDefaultObjectIcon()
		{
			return GetString("FacebookDefaultObjectIcon", null);
		}

		public static string FacebookPostingImgPath()
		{
			return GetString("FacebookPostingImgPath", null);
		}

		public static string GameUrl()
		{
			return GetString("GameUrl", null);
		}

		public static string GooglePlayKey()
		{
			return GetString("GooglePlayKey", null);
		}

		public static string PvPServerUrl()
		{
			return GetString("PvPServerUrl", null);
		}

		public static string Font()
		{
			return GetString("Font", null);
		}

		public static int MoneyLootPercentPerTeamLevel()
		{
			return GetInt("MoneyLootPercentPerTeamLevel", 0);
		}

		public static string GetGoogleAnalyticsTrackerId(string suffix)
		{
			return GetString("GoogleAnalitycsTrackerId" + suffix, null);
		}

		public static string GetChartboostAppId(string suffix)
		{
			return GetString("CB_AppId" + suffix, null);
		}

		public static string GetChartboostAppSecret(string suffix)
		{
			return GetString("CB_AppSecret" + suffix, null);
		}

		public static bool AllowMeleeEffects()
		{
			return GetBool("AllowMeleeEffects", false);
		}

		public static bool HideImportDialogs()
		{
			return GetBool("HideImportDialogs", false);
		}
	}
}
