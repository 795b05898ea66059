/*
 * Loads a scene in two hops behind a full-screen blank and progress bar. StartLoading records the
 * request in static state and loads a "proxy" scene. OnLevelWasLoaded then runs LoadSequence,
 * which fires the callbacks, frees assets and starts the target load; the target's arrival is
 * deferred to LateUpdate, which calls FinishLoading. The proxyLoading flag tells the two arrivals
 * apart, and the loading flag blocks a second request and drives what OnGUI draws.
 */
using UnityEngine;
using Game;
using Object = UnityEngine.Object;

public class LevelLoader : ImmortalBehaviour
{
    #region vars

    /// <summary>
    /// DrawBlank draws this texture; when it is null, DrawBlank creates a 1x1 black texture and
    /// stores it here.
    /// </summary>
    private static Texture backgroundTexture;
    private static Rect contentRect;

    private static Rect screenRect;
    private static bool screenRectInited;

    // Part of the background texture that matches the screen aspect ratio
    private static Rect texCoordsRect;
    // Whether the texture coordinates have been calculated for the current background
    private static bool texCoordsInited;

    private CallbackBehaviour callbackBehaviour;
    private AsyncOperation inProgress;
    private string levelName;
    /// <summary>
    /// Set when a non-proxy scene arrives, and consumed once in LateUpdate to run FinishLoading.
    /// </summary>
    private bool levelLoadedPending;
    /// <summary>
    /// True from LoadProxy until the end of LoadSequence, so OnLevelWasLoaded can tell the proxy
    /// scene from the target.
    /// </summary>
    private bool proxyLoading;
    private string displayText;
    private string targetLevelName;
    private System.Action nextLevelLoaded;
    private static System.Action levelReady;
    private static System.Action levelPostLoad;
    /// <summary>
    /// Light mode, location uid and side id are static and keep the values of the last StartLoading
    /// call after the load ends.
    /// </summary>
    private static LightMode lightMode = LightMode.Undefined;
    private static string locationUid = null;
    private static int sideId = 0;
    /// <summary>
    /// True from StartLoading until OnLoadCompleted; it rejects overlapping requests and decides
    /// what OnGUI draws.
    /// </summary>
    private static bool loading = false;
    private static bool blankScreenEnabled;
    private static bool levelVisible;
    #endregion

    #region events

    /// <summary>
    /// OnLoadCompleted raises levelReady at the end of every load, after the loading flag is
    /// cleared.
    /// </summary>
    public static void SubscribeLevelReady(System.Action handler)
    {
        levelReady += handler;
    }

    public static void UnsubscribeLevelReady(System.Action handler)
    {
        levelReady -= handler;
    }

    /// <summary>
    /// LoadSequence raises levelPostLoad while the proxy scene is loaded, before the target level
    /// load starts.
    /// </summary>
    public static void SubscribeLevelPostLoad(System.Action handler)
    {
        levelPostLoad += handler;
    }

    public static void UnsubscribeLevelPostLoad(System.Action handler)
    {
        levelPostLoad -= handler;
    }

    #endregion

    #region properties

    private static LevelLoader Instance { get { return ImmortalBehaviour.GetInstance<LevelLoader>(); } }

    public static LightMode GetLightMode() { return lightMode; }

    private static void SetLightMode(LightMode value) { lightMode = value; }

    public static string GetLocationUid() { return locationUid; }

    private static void SetLocationUid(string value) { locationUid = value; }

    public static int GetSideId() { return sideId; }

    private static void SetSideId(int value) { sideId = value; }

    public static bool GetBlankScreenEnabled() { return blankScreenEnabled; }

    public static void SetBlankScreenEnabled(bool value) { blankScreenEnabled = value; }

    public static bool IsLoading() { return loading; }

    private static void SetLoading(bool value) { loading = value; }

    public static bool GetLevelVisible() { return levelVisible; }

    public static void SetLevelVisible(bool value) { levelVisible = value; }

    /// <summary>
    /// Reports the target level's async progress; during the proxy hop this is still the previous
    /// target's operation, or 1 if there has been none.
    /// </summary>
    public static float GetLoadProgress() { return Instance.CurrentProgress; }

    public static string GetLevelName() { return Instance.CurrentLevelName; }

    private static Rect ScreenRect
    {
        get
        {
            if (!screenRectInited)
            {
                screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
                screenRectInited = true;
            }

            return screenRect;
        }
    }

    /// <summary>
    /// Crops the background content area to the screen aspect ratio.
    /// </summary>
    private static Rect BackgroundTexCoords
    {
        get
        {
            // Computed once per background and cached until SetBackground resets the flag.
            // Example: content (0,0,1,1) on a 1920x1080 screen gives aspect 1.78; calculatedHeight
            // 0.5625 is below 1, so 0.21875 is cut from the top and the bottom, leaving y from
            // 0.21875 to 0.78125.
            if (!texCoordsInited)
            {
                texCoordsRect = contentRect;

                float targetWidth = contentRect.width;
                float targetHeight = contentRect.height;
                float sourceAspect = (float)Screen.width / Screen.height;

                var calculatedWidth = targetHeight * sourceAspect;
                var calculatedHeight = targetWidth / sourceAspect;
                if (calculatedWidth < targetWidth)
                {
                    texCoordsRect.xMin += (targetWidth - calculatedWidth) / 2f;
                    texCoordsRect.xMax -= (targetWidth - calculatedWidth) / 2f;
                }
                else if (calculatedHeight < targetHeight)
                {
                    texCoordsRect.yMin += (targetHeight - calculatedHeight) / 2f;
                    texCoordsRect.yMax -= (targetHeight - calculatedHeight) / 2f;
                }

                texCoordsInited = true;
            }

            return texCoordsRect;
        }
    }

    #endregion

#region static methods

    public static void SetBackground(Texture texture, Rect content)
    {
        texCoordsInited = false;
        backgroundTexture = texture;
        contentRect = content;
    }

    /// <summary>
    /// Loads level and show loading screen
    /// </summary>
    /// <param name="levelName">Name of level</param>
    /// <param name="displayText">Text displayed under loading screen</param>
    /// <param name="lightMode">Lightmode for level</param>
    /// <param name="locationUid">Location uid, if the level is a location.</param>
    /// <param name="sideId">Players side id.</param>
    public static void LoadLevel(string levelName, string displayText, LightMode lightMode,
        string locationUid, int sideId)
    {
        // When the verifier check fails, the request is dropped silently: no loading state is set
        // and nothing is drawn.
        if (App.SignatureVerifier.IsValid())
        {
            LevelLoader.Instance.StartLoading(
                levelName, displayText, lightMode, locationUid, sideId, null);
        }
    }

    public static void LoadLevel(string levelName, string displayText, LightMode lightMode,
        string locationUid, int sideId, System.Action nextLevelLoaded)
    {
        if (App.SignatureVerifier.IsValid())
        {
            LevelLoader.Instance.StartLoading(
                levelName, displayText, lightMode, locationUid, sideId, nextLevelLoaded);
        }
    }
    #endregion
#region local methods

    private string CurrentLevelName
    {
        get
        {
            if (string.IsNullOrEmpty(levelName))
            {
                levelName = Application.loadedLevelName;
            }

            return levelName;
        }
    }

    private float CurrentProgress
    {
        get
        {
            return null == inProgress ? 1f : inProgress.progress;
        }
    }

    #region OnLoadLevel

    private System.Collections.IEnumerator LoadSequence()
    {
        // Each WaitForEndOfFrame puts the steps below on separate frames, in this order: callback,
        // post-load event, asset unload, two GC passes, then the target load.
        yield return new WaitForEndOfFrame();
        if (nextLevelLoaded != null)
        {
            nextLevelLoaded();
            nextLevelLoaded = null;

            yield return new WaitForEndOfFrame();
        }

        if (levelPostLoad != null)
        {
            levelPostLoad();

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        // Runs while only the proxy scene is loaded, so assets referenced just by the previous
        // scene can be released before the target loads.
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
        System.GC.Collect();
        yield return new WaitForEndOfFrame();
        System.GC.Collect();
        yield return new WaitForEndOfFrame();

        // Cleared before LoadTargetLevel so the target's OnLevelWasLoaded takes the pending branch
        // instead of restarting this sequence.
        proxyLoading = false;
        LoadTargetLevel();
    }

    /// <summary>
    /// Unity sends this after every scene load; any load while proxyLoading is false, including
    /// scenes loaded by other code, marks FinishLoading as pending.
    /// </summary>
    protected void OnLevelWasLoaded(int level)
    {
        if (proxyLoading)
        {
            StartCoroutine(LoadSequence());
        }
        else
        {
            levelLoadedPending = true;
        }
    }

    protected void LateUpdate()
    {
        if (levelLoadedPending)
        {
            levelLoadedPending = false;
            FinishLoading();
        }
    }

    #endregion

    #region OnGUI

    protected void OnGUI()
    {
        // The blank covers the level while it is hidden and either a load is running or the blank
        // screen is switched on; the bar is added only during a load.
        if (!GetLevelVisible())
        {
            if (IsLoading() || GetBlankScreenEnabled())
            {
                DrawBlank();
            }
        }

        if (!GetLevelVisible() && IsLoading())
        {
            DrawLoadingBar(GetLoadProgress(), displayText);
        }
    }

    #endregion

    /// <summary>
    /// Example at scale 1.5 on 1280x720: margin and bar height are 75, so the bar spans x 75 to
    /// 1205 at y 570, and at progress 0.5 the fill is round(1130 * 0.5) = 565 wide.
    /// </summary>
    public static void DrawLoadingBar(float progress, string text)
    {
        progress = Mathf.Clamp01(progress);

        const int size = 50;
        var margin = DpiScale.Scale(size);
        var barSize = DpiScale.Scale(size);

        var padding = DpiScale.Scale(0);

        // Bar stretches over the screen width with a margin on each side, at the bottom of the screen
        float barX = margin;
        float barY = Screen.height - margin - barSize;
        float barWidth = Screen.width - 2*margin;
        float barHeight = barSize;

        // Filled part of the bar
        float fillX = barX;
        float fillWidth = Mathf.RoundToInt((barWidth - padding * 2) * progress);
        float fillY = barY + padding;
        float fillHeight = barHeight - 2 * padding;

        var barRect = new Rect(barX, barY, barWidth, barHeight);
        var barInnerRect = new Rect(fillX, fillY, fillWidth, fillHeight);

        // Display progress
        GUI.Label(barRect, "", GuiStyles.ProgressEmptyStyle());
        // The filled part is drawn only once its width reaches the style's horizontal border size.
        if (barInnerRect.width >= GuiStyles.HorizontalBorder())
        {
            GUI.Label(barInnerRect, "", GuiStyles.ProgressFullStyle());
        }

        if (text != null)
        {
            // Display text
            GUI.Label(new Rect(barX, barY, barWidth, barHeight), text, GuiStyles.LoaderFontStyle());
        }
    }

    public static void DrawBlank()
    {
        // In Unity's GUI a higher depth draws further back, so this puts the script's GUI behind
        // that of other OnGUI scripts.
        GUI.depth = int.MaxValue;

        if (null == backgroundTexture)
        {
            Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            texture.SetPixel(0, 0, Color.black);
            texture.Apply();
            backgroundTexture = texture;
        }
        
        GUI.DrawTextureWithTexCoords(ScreenRect, backgroundTexture, BackgroundTexCoords);
    }

    #endregion
#region LoadMethods

    private void StartLoading(string levelName, string displayText, LightMode lightMode, string locationUid, int sideId, System.Action nextLevelLoaded)
    {
        // Only one load may run at a time; a second request made while loading is logged and
        // ignored, and its callback never runs.
        if (LevelLoader.IsLoading())
        {
            Debug.LogError("Loader::PrivateLoadLevel(" + levelName + "): loading in progress");
            return;
        }

        SceneManager.LoadStarted(levelName);
        // The loading flag is raised before the proxy load is scheduled, so OnGUI shows the blank
        // and bar from the next GUI pass.
        SetLoading(true);
        SetLightMode(lightMode);
        SetLocationUid(locationUid);
        SetSideId(sideId);
        levelLoadedPending = false;
        this.displayText = displayText;
        targetLevelName = levelName;
        this.nextLevelLoaded = nextLevelLoaded;

        // When a CallbackBehaviour exists, its ScheduleAction starts the proxy load; otherwise the
        // proxy load starts right away.
        if (null != Callbacks)
        {
            Callbacks.ScheduleAction(LoadProxy);
        }
        else
        {
            LoadProxy();
        }
    }

    private void LoadProxy()
    {
        // Set before the load begins so the proxy's OnLevelWasLoaded routes to LoadSequence.
        proxyLoading = true;
        Application.LoadLevelAsync("proxy");
    }

    private void LoadTargetLevel()
    {
        levelName = targetLevelName;
        Core.AnalyticsService.LogScreen("load_" + targetLevelName);
        inProgress = Application.LoadLevelAsync(targetLevelName);
    }

    #endregion
#region LoaderProperties

    private CallbackBehaviour Callbacks
    {
        get
        {
            if (null == callbackBehaviour)
            {
                callbackBehaviour = (CallbackBehaviour)FindObjectOfType(typeof(CallbackBehaviour));
            }
            return callbackBehaviour;
        }
    }

    #endregion

    private void FinishLoading()
    {
        Core.AnalyticsService.LogScreen("loaded_" + GetLevelName());

        // The location steps run only when a location uid was given: lightmaps, skybox, the setup
        // variant for the player's side, and the cubemap.
        if (!string.IsNullOrEmpty(GetLocationUid()))
        {
            SceneRegistrar.ApplyLightmaps(GetLevelName(), GetLightMode(), GetLocationUid());
            Material skyMaterial = LocationData.LoadSkybox(GetLightMode());
            if (skyMaterial != null)
            {
                RenderSettings.skybox = skyMaterial;
            }

            LocationSetupData setupData = LocationData.LoadSetup(GetLocationUid());
            if (setupData != null)
            {
                setupData.ActivateVariant(GetSideId());
            }
            else
            {
                Debug.LogError("Location setup is NULL for uid = " + GetLocationUid());
            }

            LocationData.ApplyCubemap(GetLightMode(), GetLocationUid());
        }
        Resources.UnloadUnusedAssets();
        
        SceneManager.LoadFinished(GetLevelName());
        
        // Completion goes through the CallbackBehaviour queue when one exists; otherwise it runs
        // immediately.
        if (Callbacks != null)
        {
            Callbacks.QueueAction(OnLoadCompleted);
        }
        else
        {
            OnLoadCompleted();
        }
    }

    /// <summary>
    /// Hides the loading screen and notifies listeners.
    /// </summary>
    private static void OnLoadCompleted()
    {
		// The flag is cleared before levelReady fires, so a handler can start another load without
		// being rejected.
		SetLoading(false);
        if (null != levelReady)
        {
            levelReady();
        }
    }
}
