/*
 * Builds, caches and uses Unity immediate-mode GUI styles for debug overlays, centered messages
 * and two-button dialogs. Each style is created on its first request and kept in a static field or
 * in the labelStyles dictionary, so DPI scale and config values are read only once per style.
 * Styles copy GUI.skin, so the first request for each must happen inside OnGUI. Textures and
 * border insets come from Resources under the selected DPI bucket folder, with gui/mdpi as the
 * fallback. The Show* and Draw* methods draw one GUI pass per call and are meant to be called from
 * OnGUI each frame; the dialogs return null until a button click is seen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using App;

namespace Game
{
	public static class GuiStyles
	{
		private static GUIStyle fpsStyle;

		private static GUIStyle frameStyle;

		private static GUIStyle windowButtonStyle;

		private static GUIStyle buttonStyle;

		private static GUIStyle progressEmptyStyle;

		private static GUIStyle progressFullStyle;

		private static GUIStyle loaderFontStyle;

		private static Font font;

		/// <summary>
		/// Set before the loads run, so the textures are loaded only once, even if some of them
		/// come back null.
		/// </summary>
		private static bool fpsTexturesLoaded;

		private static Texture2D fpsBackground;

		private static Texture2D fpsTexture1;

		private static Texture2D fpsTexture2;

		private static Texture2D fpsTexture3;

		private static Texture2D fpsTexture4;

		private static Texture2D fpsTexture5;

		private static Texture2D fpsTexture6;

		public static bool ShowFrameGraph;

		/// <summary>
		/// -1 marks "not yet computed"; a computed value is at least 1.
		/// </summary>
		private static int horizontalBorder = -1;

		/// <summary>
		/// Holds style names from GetLabelStyle and ConflictWindowButtonStyle; the size of a style
		/// is fixed the first time its name is requested.
		/// </summary>
		private static readonly Dictionary<string, GUIStyle> labelStyles = new Dictionary<string, GUIStyle>();

		/// <summary>
		/// Starts far in the past, so the first click is never read as the second half of a double
		/// click.
		/// </summary>
		private static float lastClickTime = -10f;

		/// <summary>
		/// Starts far in the past, so the "Debug log send" notice is not shown at startup.
		/// </summary>
		private static float logSentTime = -10f;

		/// <summary>
		/// Sum of the left and right border insets of the full progress style plus one, computed
		/// once. Example: insets 6 and 6 give 13.
		/// </summary>
		public static int HorizontalBorder()
		{
			if (horizontalBorder < 0)
			{
				horizontalBorder = ProgressFullStyle().border.left + ProgressFullStyle().border.right + 1;
			}
			
			return horizontalBorder;
		}

		public static GUIStyle LoaderFontStyle()
		{
			if (loaderFontStyle == null)
			{
				loaderFontStyle = new GUIStyle
				{
					name = "_loaderFontStyle", 
					alignment = TextAnchor.MiddleCenter, 
					fontSize = DpiScale.Scale(24), 
					normal = 
					{
						textColor = Color.white
					}, 
					font = Font()
				};
			}

			return loaderFontStyle;
		}

		public static GUIStyle ProgressEmptyStyle()
		{
			if (progressEmptyStyle == null)
			{
				// A GUID name keeps each style's name unique. The border comes from the text asset
				// of the same name, so the background stretches as nine-slice.
				progressEmptyStyle = new GUIStyle(GUI.skin.label)
				{
					name = Guid.NewGuid().ToString(), 
					border = LoadBorder("progress_empty"), 
					fontSize = 1, 
					normal = 
					{
						background = LoadGuiAsset<Texture2D>("progress_empty"), 
						textColor = Color.white
					}
				};
			}

			return progressEmptyStyle;
		}

		public static GUIStyle ProgressFullStyle()
		{
			if (progressFullStyle == null)
			{
				progressFullStyle = new GUIStyle(GUI.skin.label)
				{
					name = Guid.NewGuid().ToString(), 
					border = LoadBorder("progress_full"), 
					fontSize = 1, 
					normal = 
					{
						background = LoadGuiAsset<Texture2D>("progress_full"), 
						textColor = Color.white
					}
				};
			}

			return progressFullStyle;
		}

		/// <summary>
		/// If the font fails to load, the field stays null, so every later call tries the load
		/// again and passes null to the styles.
		/// </summary>
		public static Font Font()
		{
			if (font == null)
			{
				font = Resources.Load<Font>("Fonts/" + GameConfig.Font());
			}

			return font;
		}

		public static GUIStyle FpsStyle()
		{
			if (fpsStyle == null)
			{
				fpsStyle = new GUIStyle(GUI.skin.box)
				{
					name = "_debug_fps", 
					font = Font(), 
					fontSize = DpiScale.Scale(12), 
					fontStyle = FontStyle.Bold, 
					alignment = TextAnchor.UpperLeft, 
					stretchWidth = true, 
					stretchHeight = true, 
					clipping = TextClipping.Overflow
				};
			}

			return fpsStyle;
		}

		public static GUIStyle WinTextStyle()
		{
			return GetLabelStyle("WinTextStyle", DpiScale.Scale(32));
		}

		public static GUIStyle ConflictCommonStyle()
		{
			return GetLabelStyle("ConflictCommonFont", DpiScale.Scale(GameConfig.ConflictWindowCommonFontSize()));
		}

		public static GUIStyle ConflictInfoStyle()
		{
			return GetLabelStyle("ConflictInfoFont", DpiScale.Scale(GameConfig.ConflictWindowInfoFontSize()));
		}

		/// <summary>
		/// A later call with the same name gets the cached style even if size differs, so a DPI or
		/// config change after the first call has no effect.
		/// </summary>
		private static GUIStyle GetLabelStyle(string styleName, int size)
		{
			if (!labelStyles.ContainsKey(styleName))
			{
				labelStyles[styleName] = new GUIStyle(GUI.skin.label)
				{
					name = styleName, 
					font = Font(), 
					fontSize = size, 
					fontStyle = FontStyle.Normal, 
					alignment = TextAnchor.UpperCenter, 
					stretchWidth = false, 
					stretchHeight = true, 
					clipping = TextClipping.Overflow
				};
			}

			return labelStyles[styleName];
		}

		public static GUIStyle ButtonStyle()
		{
			if (buttonStyle == null)
			{
				buttonStyle = CreateButtonStyle();
			}

			return buttonStyle;
		}

		public static GUIStyle WindowButtonStyle()
		{
			if (windowButtonStyle == null)
			{
				windowButtonStyle = new GUIStyle(GUI.skin.button)
				{
					name = "_winButtonStyle", 
					font = Font(), 
					fontSize = DpiScale.Scale(24), 
					fontStyle = FontStyle.Normal, 
					alignment = TextAnchor.MiddleCenter, 
					stretchWidth = false, 
					stretchHeight = false, 
					fixedWidth = DpiScale.Scale(200), 
					fixedHeight = DpiScale.Scale(50), 
					clipping = TextClipping.Overflow
				};
			}

			return windowButtonStyle;
		}

		public static GUIStyle ConflictWindowButtonStyle()
		{
			// Uses the same dictionary as GetLabelStyle, under a key that GetLabelStyle never
			// receives.
			if (!labelStyles.ContainsKey("ConflictWindowButtonStyle"))
			{
				labelStyles["ConflictWindowButtonStyle"] = new GUIStyle(GUI.skin.button)
				{
					name = "ConflictWindowButtonStyle", 
					font = Font(), 
					fontSize = DpiScale.Scale(GameConfig.ConflictWindowButtonFontSize()), 
					fontStyle = FontStyle.Normal, 
					alignment = TextAnchor.MiddleCenter, 
					stretchWidth = false, 
					stretchHeight = false, 
					fixedWidth = DpiScale.Scale(GameConfig.ConflictWindowButtonWidth()), 
					fixedHeight = DpiScale.Scale(GameConfig.ConflictWindowButtonHeight()), 
					clipping = TextClipping.Overflow
				};
			}

			return labelStyles["ConflictWindowButtonStyle"];
		}

		public static GUIStyle FrameStyle()
		{
			if (frameStyle == null)
			{
				// The 20-pixel border and padding are not DPI-scaled, unlike the margins used by
				// the dialogs.
				frameStyle = new GUIStyle(GUI.skin.box)
				{
					name = "_win_frame_style", 
					normal = 
					{
						background = Resources.Load<Texture2D>("Textures/gui_win_bg")
					}, 
					border = new RectOffset(20, 20, 20, 20), 
					padding = new RectOffset(20, 20, 20, 20), 
					margin = new RectOffset(1, 1, 1, 1), 
					stretchHeight = true, 
					stretchWidth = true
				};
			}

			return frameStyle;
		}

		private static void LoadFpsTextures()
		{
			if (!fpsTexturesLoaded)
			{
				fpsTexturesLoaded = true;
				fpsBackground = Resources.Load<Texture2D>("Textures/gui_bg");
				fpsTexture1 = Resources.Load<Texture2D>("Textures/gui_fps_1");
				fpsTexture2 = Resources.Load<Texture2D>("Textures/gui_fps_2");
				fpsTexture3 = Resources.Load<Texture2D>("Textures/gui_fps_3");
				fpsTexture4 = Resources.Load<Texture2D>("Textures/gui_fps_4");
				fpsTexture5 = Resources.Load<Texture2D>("Textures/gui_fps_5");
				fpsTexture6 = Resources.Load<Texture2D>("Textures/gui_fps_6");
			}
		}

		/// <summary>
		/// Draws a DPI-scaled label in the top-right corner showing level name, version, DPI bucket
		/// and FPS. A quick double click on it sends the debug log and shows a notice for three
		/// seconds. If ShowFrameGraph is set, it also draws a bar along the bottom edge.
		/// </summary>
		public static void DrawFpsOverlay(float fps)
		{
			// FPS is shown with three digits and capped: 7.6 prints "008", 1200 prints "999".
			string text = LevelLoader.GetLevelName() + "\nv" + ReleaseInfo.Version + "\nDPI: " + DpiAssets.SelectedBucket().Name + " FPS: " + ((fps <= 999f) ? fps.ToString("000") : ("999"));
			Vector2 textSize = FpsStyle().CalcSize(new GUIContent(text));
			Rect rect = new Rect(Screen.width - textSize.x - DpiScale.Scale(5), DpiScale.Scale(5), textSize.x, textSize.y);
			GUI.Label(rect, text, FpsStyle());

			// GUI.Label does not consume mouse events, so the click test still sees the MouseDown
			// that lands on the label.
			if (Event.current.type == EventType.MouseDown && rect.Contains(Event.current.mousePosition))
			{
				// Two clicks less than 0.3 seconds apart send the report. Resetting lastClickTime
				// to 0 means a third click starts a new pair instead of sending again.
				if (Time.realtimeSinceStartup - lastClickTime < 0.3f)
				{
					DebugLog.SendReport(true, false);
					lastClickTime = 0f;
					logSentTime = Time.realtimeSinceStartup;
				}
				else
				{
					lastClickTime = Time.realtimeSinceStartup;
				}
			}

			// Keeps the notice up for three seconds after the report was sent.
			if (Time.realtimeSinceStartup - logSentTime < 3f)
			{
				ShowMessage("Debug log send");
			}
			
			if (ShowFrameGraph)
			{
				LoadFpsTextures();
				// Draws a 3-pixel background strip across the full width first, then the colored
				// fill on top.
				GUI.DrawTexture(new Rect(0f, Screen.height - 3, Screen.width, 3f), fpsBackground);
				Texture2D texture = fpsTexture1;
				// The color bands go from worst to best: 15 or less, 20 or less, 25 or less, 29 or
				// less, 30 or less. Anything above 30 uses the first texture.
				if (fps <= 15f)
				{
					texture = fpsTexture6;
				}
				else if (fps <= 20f)
				{
					texture = fpsTexture5;
				}
				else if (fps <= 25f)
				{
					texture = fpsTexture4;
				}
				else if (fps <= 29f)
				{
					texture = fpsTexture3;
				}
				else if (fps <= 30f)
				{
					texture = fpsTexture2;
				}

				int maxFps = 60;
				// Fill width is proportional to FPS and capped at 60. Example: 45 FPS on a
				// 1000-pixel screen gives a 750-pixel bar.
				GUI.DrawTexture(new Rect(0f, Screen.height - 3, Screen.width * Mathf.Min(maxFps, fps) / maxFps, 3f), texture);
			}
		}

		public static void ShowPausedNotice()
		{
			ShowMessage("Game paused");
		}

		/// <summary>
		/// Centers a framed box around the message, with a DPI-scaled margin of 50 on each side.
		/// </summary>
		public static void ShowMessage(string message)
		{
			int margin = DpiScale.Scale(50);
			Vector2 textSize = WinTextStyle().CalcSize(new GUIContent(message));

			// Text wider than the screen minus four margins is narrowed to that width, and its
			// height is recalculated for the new width. Example: screen 1000, margin 50, text 1200
			// wide becomes 800 wide.
			if (textSize.x > (float)Screen.width - margin * 4)
			{
				textSize.x = (float)Screen.width - (float)margin * 4;
				textSize.y = WinTextStyle().CalcHeight(new GUIContent(message), textSize.x);
			}

			float width = textSize.x + (float)margin * 2;
			float height = textSize.y + (float)margin * 2;
			float left = (Screen.width - width) / 2f;
			float top = (Screen.height - height) / 2f;
			GUI.Box(new Rect(left, top, width, height), "", FrameStyle());
			GUI.Label(new Rect(left + margin, top + margin, textSize.x, textSize.y), message, WinTextStyle());
		}

		/// <summary>
		/// Draws the cloud-save conflict window. A message is on top, then two columns with the
		/// local and remote captions and info, then two buttons side by side. Returns Local or
		/// Remote only during the GUI event in which that button is clicked, otherwise null. If
		/// both buttons report a click in the same event, Remote wins because it is assigned last.
		/// </summary>
		public static CloudSaveConflict.CopyOrigin? ShowCopyDialog(string message, string localInfo, string remoteInfo)
		{
			CloudSaveConflict.CopyOrigin? result = null;
			int margin = DpiScale.Scale(50);
			string localText = LocalizedStrings.LoaderCloudSavesVersionLocalText();
			string remoteText = LocalizedStrings.LoaderCloudSavesVersionRemoteText();
			Vector2 messageSize = ConflictCommonStyle().CalcSize(new GUIContent(message));

			if (messageSize.x > (float)Screen.width - margin * 4)
			{
				messageSize.x = (float)Screen.width - (float)margin * 4;
				messageSize.y = ConflictCommonStyle().CalcHeight(new GUIContent(message), messageSize.x);
			}

			Vector2 localButtonSize = ConflictWindowButtonStyle().CalcSize(new GUIContent(localText));
			Vector2 remoteButtonSize = ConflictWindowButtonStyle().CalcSize(new GUIContent(remoteText));
			Vector2 localCaptionSize = ConflictCommonStyle().CalcSize(new GUIContent(localText + ":"));
			Vector2 remoteCaptionSize = ConflictCommonStyle().CalcSize(new GUIContent(remoteText + ":"));
			Vector2 localInfoSize = ConflictInfoStyle().CalcSize(new GUIContent(localInfo));
			Vector2 remoteInfoSize = ConflictInfoStyle().CalcSize(new GUIContent(remoteInfo));
			// Width is the wider of the message and the button row (both buttons plus one margin
			// gap), plus margins on both sides. Example: message 600, buttons 200 each, margin 50
			// give max(600, 450) + 100 = 700.
			float width = Mathf.Max(messageSize.x, localButtonSize.x + remoteButtonSize.x + (float)margin) + (float)margin * 2;
			// The four vertical margins go above the message, below the message, above the
			// buttons, and below the buttons. The caption and info rows each take the taller of
			// their two cells.
			float height = messageSize.y + Mathf.Max(localCaptionSize.y, remoteCaptionSize.y) + Mathf.Max(localInfoSize.y, remoteInfoSize.y) + Mathf.Max(localButtonSize.y, remoteButtonSize.y) + (float)margin * 4;
			float left = (Screen.width - width) / 2f;
			float top = (Screen.height - height) / 2f;
			// Centers the button row inside the box. With the numbers above: (700 - 450) / 2 =
			// 125.
			float buttonsOffset = (width - (localButtonSize.x + remoteButtonSize.x + margin)) / 2f;
			// The right column starts half a margin right of the box center, so the two columns
			// line up around the middle.
			float columnOffset = width / 2f + margin / 2f;
			GUI.Box(new Rect(left, top, width, height), "", FrameStyle());
			float y = top + margin;
			GUI.Label(new Rect(left + margin, y, messageSize.x, messageSize.y), message, ConflictCommonStyle());
			y += messageSize.y + margin;
			GUI.Label(new Rect(left + margin, y, localCaptionSize.x, localCaptionSize.y), localText + ":", ConflictCommonStyle());
			GUI.Label(new Rect(left + columnOffset, y, remoteCaptionSize.x, remoteCaptionSize.y), remoteText + ":", ConflictCommonStyle());
			y += Mathf.Max(localCaptionSize.y, remoteCaptionSize.y);
			GUI.Label(new Rect(left + margin, y, localInfoSize.x, localInfoSize.y), localInfo, ConflictInfoStyle());
			GUI.Label(new Rect(left + columnOffset, y, remoteInfoSize.x, remoteInfoSize.y), remoteInfo, ConflictInfoStyle());
			y += Mathf.Max(localInfoSize.y, remoteInfoSize.y);
			// This adds the margin above the buttons. The bottom margin exists only in the height
			// computed earlier.
			y += margin;

			if (GUI.Button(new Rect(left + buttonsOffset, y, localButtonSize.x, localButtonSize.y), localText, ConflictWindowButtonStyle()))
			{
				result = CloudSaveConflict.CopyOrigin.Local;
			}

			if (GUI.Button(new Rect(left + buttonsOffset + margin + localButtonSize.x, y, remoteButtonSize.x, remoteButtonSize.y), remoteText, ConflictWindowButtonStyle()))
			{
				result = CloudSaveConflict.CopyOrigin.Remote;
			}

			return result;
		}

		/// <summary>
		/// Yes/no dialog. Returns true or false only during the GUI event in which that button is
		/// clicked, otherwise null. The layout matches ShowCopyDialog but has three vertical
		/// margins: above the message, between message and buttons, and below the buttons.
		/// </summary>
		public static bool? ShowConfirmDialog(string message, string yesText, string noText)
		{
			bool? result = null;
			int margin = DpiScale.Scale(50);
			Vector2 messageSize = WinTextStyle().CalcSize(new GUIContent(message));

			if (messageSize.x > (float)Screen.width - margin * 4)
			{
				messageSize.x = (float)Screen.width - (float)margin * 4;
				messageSize.y = WinTextStyle().CalcHeight(new GUIContent(message), messageSize.x);
			}

			Vector2 yesSize = WindowButtonStyle().CalcSize(new GUIContent(yesText));
			Vector2 noSize = WindowButtonStyle().CalcSize(new GUIContent(noText));
			float width = Mathf.Max(messageSize.x, yesSize.x + noSize.x + (float)margin) + (float)margin * 2;
			float height = messageSize.y + Mathf.Max(yesSize.y, noSize.y) + (float)margin * 3;
			float left = (Screen.width - width) / 2f;
			float top = (Screen.height - height) / 2f;
			float buttonsOffset = (width - (yesSize.x + noSize.x + margin)) / 2f;
			GUI.Box(new Rect(left, top, width, height), "", FrameStyle());
			// The label fills the whole inner area of the box, not just the measured message size,
			// so its text is placed by the style's UpperCenter alignment.
			GUI.Label(new Rect(left + margin, top + margin, width - 2 * margin, height - margin * 2f), message, WinTextStyle());

			// The buttons sit below the message, after the top margin and the gap margin.
			if (GUI.Button(new Rect(left + buttonsOffset, top + messageSize.y + margin * 2f, yesSize.x, yesSize.y), yesText, WindowButtonStyle()))
			{
				result = true;
			}

			if (GUI.Button(new Rect(left + buttonsOffset + margin + yesSize.x, top + messageSize.y + margin * 2f, noSize.x, noSize.y), noText, WindowButtonStyle()))
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Normal, hover and focused states share one texture; only the pressed (active) state uses
		/// the selected texture. Padding equals the border, so text stays inside the stretched
		/// slices.
		/// </summary>
		private static GUIStyle CreateButtonStyle()
		{
			Texture2D normalTexture = LoadGuiAsset<Texture2D>("button");
			RectOffset border = LoadBorder("button");
			Texture2D activeTexture = LoadGuiAsset<Texture2D>("button_selected");
			GUIStyle guiStyle = new GUIStyle(GUI.skin.button);
			guiStyle.name = Guid.NewGuid().ToString();
			guiStyle.font = Font();
			guiStyle.fontSize = DpiScale.Scale(24);
			guiStyle.fontStyle = FontStyle.Normal;
			guiStyle.alignment = TextAnchor.MiddleCenter;
			guiStyle.stretchWidth = true;
			guiStyle.stretchHeight = true;
			guiStyle.normal.background = normalTexture;
			guiStyle.normal.textColor = Color.white;
			guiStyle.hover.background = normalTexture;
			guiStyle.hover.textColor = Color.white;
			guiStyle.focused.background = normalTexture;
			guiStyle.focused.textColor = Color.white;
			guiStyle.active.background = activeTexture;
			guiStyle.active.textColor = Color.white;
			guiStyle.padding = border;
			guiStyle.border = border;
			guiStyle.wordWrap = false;
			guiStyle.clipping = TextClipping.Overflow;
			return guiStyle;
		}

		/// <summary>
		/// Reads the border insets from a text asset holding four integers separated by single
		/// spaces, in order left right top bottom, for example "12 12 8 8". A missing or empty
		/// asset, a count other than four, or any value that fails to parse gives zero insets.
		/// </summary>
		private static RectOffset LoadBorder(string assetName)
		{
			TextAsset textAsset = LoadGuiAsset<TextAsset>(assetName);

			if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
			{
				return new RectOffset(0, 0, 0, 0);
			}

			// Only surrounding whitespace is trimmed. A double space between numbers creates an
			// empty entry, so the count check fails and the insets fall back to zero.
			string[] parts = textAsset.text.Trim().Split(new char[] { ' ' });

			if (parts.Length != 4)
			{
				return new RectOffset(0, 0, 0, 0);
			}

			int left;
			int right;
			int top;
			int bottom;

			if (int.TryParse(parts[0], out left) && int.TryParse(parts[1], out right) && int.TryParse(parts[2], out top) && int.TryParse(parts[3], out bottom))
			{
				return new RectOffset(left, right, top, bottom);
			}

			return new RectOffset(0, 0, 0, 0);
		}

		/// <summary>
		/// Loads gui/&lt;DPI bucket&gt;/&lt;name&gt; and falls back to gui/mdpi/&lt;name&gt;. An
		/// InvalidCastException from either load is only logged, and the result stays null. Returns
		/// null if neither path yields an asset.
		/// </summary>
		private static T LoadGuiAsset<T>(string assetName) where T : UnityEngine.Object
		{
			T result = null;

			try
			{
				result = Resources.Load<T>("gui/" + DpiAssets.SelectedBucket().Name + "/" + assetName);
			}
			catch (InvalidCastException ex)
			{
				Debug.LogWarning(ex.Message);
			}

			if (result == null)
			{
				try
				{
					result = Resources.Load<T>("gui/mdpi/" + assetName);
				}
				catch (InvalidCastException ex)
				{
					Debug.LogWarning(ex.Message);
				}
			}

			return result;
		}
	}
}
