/*
 * Keeps a static, lazily opened text log in log.txt under the persistent data path and uploads it
 * on request as a crash or user report. Every logging method funnels into WriteEntry, which opens
 * the file through EnsureOpen on first use and sends Error and Exception entries to
 * AnalyticsService. EnsureOpen also hooks Unity's log callback, so engine messages land in the
 * same file, and Unity errors start an automatic report at most once per 30 seconds. A report runs
 * SendReport (optional screenshot), then UploadReport, which reads the file back through ReadLog
 * and posts it with device details, DescribeEnvironment text and optional save files. The static
 * fields isOpen, logPath, logStream and logWriter are shared by all of these, and CloseLog resets
 * them so the next write starts a new file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using App.Data;
using Backends;
using Core;
using UnityEngine;

namespace App
{
    public class DebugLog
    {
        /// <summary>
        /// Severity written into each line by name; only Error and Exception are also sent to
        /// analytics.
        /// </summary>
        public enum Level
        {
            Debug,
            Info,
            Warning,
            Error,
            Exception,
        }

        public const string ProjectName = "BoondockBoomsticksDev";

        /// <summary>
        /// Set to true by EnsureOpen even when the file could not be created, so a failed open is
        /// not retried until CloseLog clears it.
        /// </summary>
        static bool isOpen = false;
        static string logPath;
        static System.IO.FileStream logStream;
        static System.IO.TextWriter logWriter;
        /// <summary>
        /// Starting at -10 with a 30-second window means an automatic report can only start once
        /// realtimeSinceStartup is past 20 seconds.
        /// </summary>
        static float lastAutoReportTime = -10.0f;

        static string GetApplicationId()
        {
            return GameConfig.ApplicationId();
        }

        public static void LogDebug(string message)
        {
            WriteEntry(Level.Debug, message);
        }

        public static void LogDebugWithStack(string message)
        {
            WriteEntry(Level.Debug, message);
            WriteEntry(Level.Debug, "Stack: " + Environment.StackTrace);
        }

        /// <summary>
        /// Returns a fresh clock reading taken after the entry is written, so callers can chain
        /// intervals; for example startTime 1.5 and now 1.75 logs "message: 250ms".
        /// </summary>
        public static float LogElapsed(string message, float startTime)
        {
            float now = Time.realtimeSinceStartup;
            WriteEntry(Level.Debug, message + ": " + ((now - startTime) * 1000.0f) + "ms");
            return Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Lists every loaded Texture2D, including ones not used in the scene, with sizes from
        /// GetTextureSize; formats it does not know count as 0 bytes.
        /// </summary>
        public static string DumpTextures()
        {
            int count = 0;
            int totalSize = 0;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Dump textures:");
            Texture2D[] textures = (Texture2D[])(Resources.FindObjectsOfTypeAll(typeof(Texture2D)));
            // The in-place sort makes the loop below list
            // textures from smallest to largest estimated size.
            System.Array.Sort(textures, (left, right) => GetTextureSize(left).CompareTo(GetTextureSize(right)));
            foreach (Texture2D tex in textures)
            {
                int size = GetTextureSize(tex);
                sb.AppendFormat("\t{0}: {1}x{2} aniso={3}, filter={4}, texel={5}, wrap={6}, format={7}, mipmaps={8}, size={9}\n",
                        tex.name,
                        tex.width,
                        tex.height,
                        tex.anisoLevel,
                        tex.filterMode,
                        tex.texelSize,
                        tex.wrapMode,
                        tex.format,
                        tex.mipmapCount,
                        FormatByteSize(size));
                count++;
                totalSize += size;
            }
            sb.AppendLine();
            sb.AppendLine("Total " + count + ", size: " + FormatByteSize(totalSize));
            return sb.ToString();
        }

        /// <summary>
        /// Divides by 1024 with integer truncation while the value is strictly above 1024, up to
        /// TiB: 1024 stays "1024 B", 1536 gives "1 KiB", and 5000000 gives 4882 and then "4 MiB".
        /// </summary>
        public static string FormatByteSize(long bytes)
        {
            string[] units = new string[] { "B", "KiB", "MiB", "GiB", "TiB" };
            int i = 0;
            string unit = units[0];

            while (bytes > 1024 && i < units.Length - 1)
            {
                i++;
                bytes /= 1024;
                unit = units[i];
            }

            return bytes + " " + unit;
        }

        /// <summary>
        /// Estimates memory from texel count times bytes per texel; when the texture has more than
        /// one mip level, each halved level is added while both sides stay above 1.
        /// </summary>
        private static int GetTextureSize(Texture2D tex)
        {
            int texelCount = tex.width * tex.height;
            int w = tex.width;
            int h = tex.height;
            // Stops as soon as either side reaches 1, so for 256x64 the chain adds 128x32 down to
            // 4x1, giving 21844 texels, or 87376 bytes as RGBA32.
            while (w > 1 && h > 1 && tex.mipmapCount > 1)
            {
                w /= 2;
                h /= 2;
                texelCount += w * h;
            }
            // Compressed formats use fractional rates through integer division, so a texel count
            // below 4 or 2 can round down to 0 bytes.
            switch (tex.format)
            {
                case TextureFormat.ARGB4444:
                case TextureFormat.RGBA4444:
                    return texelCount * 2;
                case TextureFormat.RGB24:
                case TextureFormat.RGB565:
                    return texelCount * 3;
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                case TextureFormat.BGRA32:
                    return texelCount * 4;
                case TextureFormat.Alpha8:
                case TextureFormat.DXT5:
                case TextureFormat.ATC_RGBA8:
                    return texelCount;
                case TextureFormat.PVRTC_RGB2:
                case TextureFormat.PVRTC_RGBA2:
                    return texelCount / 4;
                case TextureFormat.DXT1:
                case TextureFormat.PVRTC_RGB4:
                case TextureFormat.PVRTC_RGBA4:
                case TextureFormat.ETC_RGB4:
                case TextureFormat.ATC_RGB4:
                    return texelCount / 2;
                default:
                    return 0;
            }
        }

        public static void LogInfo(string message)
        {
            WriteEntry(Level.Info, message);
        }

        public static void LogWarning(string message)
        {
            WriteEntry(Level.Warning, message);
        }

        public static void LogError(string message)
        {
            WriteEntry(Level.Error, message, Environment.StackTrace);
        }

        public static void LogException(string message)
        {
            WriteEntry(Level.Exception, message, Environment.StackTrace);
        }

        /// <summary>
        /// Analytics is called before the file is touched, so errors still reach it when the log
        /// file is unavailable; if that call throws, the generic catch skips the file write.
        /// </summary>
        public static void WriteEntry(Level level, string message, string stack = "")
        {
            try
            {
                if(level == Level.Error || level == Level.Exception)
                {
                    AnalyticsService.LogError(level.ToString() + ": " + message + (string.IsNullOrEmpty(stack) ? "" : "\n" + stack));
                }
                EnsureOpen();
                // A failed open leaves logStream null, and the entry is then dropped without an
                // error.
                if(logStream == null)
                {
                    return;
                }

                if(!string.IsNullOrEmpty(stack))
                {
                    message = message + "\nStack:\n" + stack;
                }

                // Each line looks like "[YYYY/MM/DD hh:mm:ss:fff] /Error/ message", with any stack
                // on following lines.
                logWriter.WriteLine(Timestamp() + "/" + level + "/ " + message);
                logWriter.Flush();
                // Flushing both writer and stream on every entry lets ReadLog, which opens its own
                // stream, see everything written so far.
                logStream.Flush();
            }
            catch(System.IO.IOException)
            {
                try
                {
                    // Reopening uses FileMode.Create, so recovery from an IO error empties the
                    // log, and the entry that failed is not written again.
                    CloseLog();
                    EnsureOpen();
                }
                catch (Exception) {}
            }
            catch(Exception)
            {
                return;
            }
        }

        /// <summary>
        /// The upload runs inside the callback passed to Screenshoter.Capture; a null texture sends
        /// the report without a screenshot.
        /// </summary>
        public static void SendReport(bool includeSaveFiles, bool sentByUser = false)
        {
            if(GameConfig.AllowScreenshotInReport())
            {
                Screenshoter.Capture(delegate(Texture2D tex) 
                {
                    UploadReport(tex == null ? null : tex.EncodeToPNG(), includeSaveFiles, sentByUser);
                });
            }
            else
            {
                UploadReport(null, includeSaveFiles, sentByUser);
            }
        }

        private static void UploadReport(byte[] screenshot, bool includeSaveFiles, bool sentByUser)
        {
            // The texture dump and the user marker are written before ReadLog so they appear in
            // the uploaded text; this also opens the log, which sets logPath.
            LogDebug(DumpTextures());
            if (sentByUser)
                LogDebug("Sended by user (logo click)");
            string log = ReadLog();

            // Nothing is sent when the log cannot be read.
            if (log != null)
            {
                string deviceName = SystemInfo.deviceName;
                // When the device name is reported as "<unknown>", only the model is used.
                if (deviceName == "<unknown>")
                    deviceName = SystemInfo.deviceModel;
                else
                    deviceName += " / " + SystemInfo.deviceModel;

                string deviceId = SystemInfo.deviceUniqueIdentifier;
                if (!string.IsNullOrEmpty(deviceId))
                    deviceId = deviceId.Substring(0, Mathf.Min(deviceId.Length, 8));

                WWWForm form = new WWWForm();
                if (screenshot != null)
                    form.AddBinaryData("screenshot", screenshot, "screenshot.jpg", "image/png");

                if (includeSaveFiles)
                {
                    // Each save document is serialized, base64 encoded and keyed by its name in
                    // the field; documents that serialize to null are skipped.
                    foreach (KeyValuePair<string, DataNode> pair in SaveStorage.Documents)
                    {
                        byte[] bytes = DataNode.Serialize(pair.Value);
                        if (bytes == null)
                            continue;
                        form.AddField("savefile[" + pair.Key + "]", Convert.ToBase64String(bytes));
                    }

                }

                form.AddField("log", log);
                form.AddField("userId", SystemInfo.deviceUniqueIdentifier);
                form.AddField("destination", GameConfig.LogSendTarget());
                form.AddField("text", DescribeEnvironment());
                form.AddField("projectId", GetApplicationId() + " " + GetPlatformTag() + " (" + ReleaseInfo.Version + ")");
                form.AddField("from", ((!sentByUser ? "":"[Userlog] ") + deviceName + " / " + deviceId));

                // The request object is not kept, so the upload result is never checked.
                new WWW(GameConfig.LogSendUrl(), form);
            }
        }

        /// <summary>
        /// Only opens the log if it is closed; entries are already flushed as they are written.
        /// </summary>
        public static void Flush()
        {
            EnsureOpen();
        }

        /// <summary>
        /// Unhooks Unity's callback before closing and clears isOpen, so the next WriteEntry or
        /// Flush recreates log.txt and empties it.
        /// </summary>
        public static void CloseLog()
        {
            if(!isOpen)
            {
                return;
            }
            Application.RegisterLogCallback(null);
            if(logWriter != null)
            {
                logWriter.Close();
            }
            if(logStream != null)
            {
                logStream.Close();
            }
            isOpen = false;
        }

        /// <summary>
        /// Builds the plain-text block sent as the report's "text" field: paths, application state,
        /// hardware, OpenGL details and the GameConfig settings dump.
        /// </summary>
        public static string DescribeEnvironment()
        {
            string s = "Project name: BoondockBoomsticksDev\n";
            s += "--------------------------------------------------\n";
            s += "Absolute URL: " + Application.absoluteURL + "\n";
            s += "Data path: " + Application.dataPath + "\n";
            s += "Persistent Data Path: " + Application.persistentDataPath + "\n";
            s += "Streaming Assets Path: " + Application.streamingAssetsPath + "\n";
            s += "Temporary Cache Path: " + Application.temporaryCachePath + "\n";
            s += "--------------------------------------------------\n";
            s += "Genuine: " + Application.genuine + "\n";
            s += "Genuine Check Available: " + Application.genuineCheckAvailable + "\n";
            s += "Internet Reachability: " + Application.internetReachability.ToString() + "\n";
            s += "Is Editor: " + Application.isEditor + "\n";
            s += "Is Loading Level: " + Application.isLoadingLevel + "\n";
            s += "Is Playing: " + Application.isPlaying + "\n";
            s += "Is WebPlayer: " + Application.isWebPlayer + "\n";
            s += "Level Count: " + Application.levelCount + "\n";
            s += "Loaded Level: " + Application.loadedLevel + "\n";
            s += "Loaded Level Name: " + Application.loadedLevelName + "\n";
            s += "Platform: " + Application.platform.ToString() + "\n";
            s += "Run In Background: " + Application.runInBackground + "\n";
            s += "Src Value: " + Application.srcValue + "\n";
            s += "Streamed Bytes: " + Application.streamedBytes + "\n";
            s += "System Language: " + Application.systemLanguage.ToString() + "\n";
            s += "Target FrameRate: " + Application.targetFrameRate + "\n";
            s += "Unity Version: " + Application.unityVersion + "\n";
            s += "Web Security Enabled: " + Application.webSecurityEnabled + "\n";
            s += "Web Security Host URL: " + Application.webSecurityHostUrl + "\n";
            s += "Is Debug Build: " + Debug.isDebugBuild + "\n";
            s += "DeviceModel: " + SystemInfo.deviceModel + "\n";
            s += "DeviceName: " + SystemInfo.deviceName + "\n";
            s += "DeviceType: " + SystemInfo.deviceType.ToString() + "\n";
            s += "DeviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier + "\n";
            s += "GraphicsDeviceID: " + SystemInfo.graphicsDeviceID + "\n";
            s += "GraphicsDeviceName: " + SystemInfo.graphicsDeviceName + "\n";
            s += "GraphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor + "\n";
            s += "GraphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID + "\n";
            s += "GraphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion + "\n";
            s += "GraphicsMemorySize: " + SystemInfo.graphicsMemorySize + "\n";
            s += "GraphicsPixelFillrate: " + SystemInfo.graphicsPixelFillrate + "\n";
            s += "GraphicsShaderLevel: " + SystemInfo.graphicsShaderLevel + "\n";
            s += "OperatingSystem: " + SystemInfo.operatingSystem + "\n";
            s += "ProcessorCount: " + SystemInfo.processorCount + "\n";
            s += "processorType: " + SystemInfo.processorType + "\n";
            s += "supportedRenderTargetCount: " + SystemInfo.supportedRenderTargetCount + "\n";
            s += "supports3DTextures: " + SystemInfo.supports3DTextures + "\n";
            s += "supportsAccelerometer: " + SystemInfo.supportsAccelerometer + "\n";
            s += "supportsComputeShaders: " + SystemInfo.supportsComputeShaders + "\n";
            s += "supportsGyroscope: " + SystemInfo.supportsGyroscope + "\n";
            s += "supportsImageEffects: " + SystemInfo.supportsImageEffects + "\n";
            s += "supportsInstancing: " + SystemInfo.supportsInstancing + "\n";
            s += "supportsLocationService: " + SystemInfo.supportsLocationService + "\n";
            s += "supportsRenderTextures: " + SystemInfo.supportsRenderTextures + "\n";
            s += "supportsShadows: " + SystemInfo.supportsShadows + "\n";
            s += "supportsVertexPrograms: " + SystemInfo.supportsVertexPrograms + "\n";
            s += "supportsVibration: " + SystemInfo.supportsVibration + "\n";
            s += "systemMemorySize: " + SystemInfo.systemMemorySize + "\n";
            s += "--------------------------------------------------\n";
            s += "version: " + ReleaseInfo.Version + "\n";
            s += "--------------------------------------------------\n";
            s += "GLHelper::Version: " + OpenGlInfo.GetGlVersion() + "\n";
            s += "GLHelper::Renderer: " + OpenGlInfo.GetGlRenderer() + "\n";
            s += "GLHelper::Vendor: " + OpenGlInfo.GetGlVendor() + "\n";
            s += "GLHelper::Extensions: " + OpenGlInfo.GetGlExtensions() + "\n";
            s += "--------------------------------------------------\n";
            s += "" + OpenGlInfo.GetDeviceInfo() + "\n";
            s += "--------------------------------------------------\n";
            s += "Flags:\n";
            s += GameConfig.DumpSettings() + "\n";
            s += "--------------------------------------------------\n";
            return s;
        }

        /// <summary>
        /// Plain Log messages are stored without their stack; Assert is stored as Error but does
        /// not trigger a report.
        /// </summary>
        private static void OnUnityLog(string condition, string stackTrace, LogType type)
        {
            WriteEntry(ToLevel(type), condition, (type == LogType.Log ? "" : stackTrace));
            if(type == LogType.Exception || type == LogType.Error)
            {
                if(Time.realtimeSinceStartup - lastAutoReportTime > 30.0f)
                {
                    // The time is updated before SendReport, so an error logged while reporting
                    // (such as ReadLog's read failure) lands inside the window and does not start
                    // a second report.
                    lastAutoReportTime = Time.realtimeSinceStartup;
                    SendReport(false);
                }
            }
        }

        /// <summary>
        /// Any LogType not listed is logged as Debug.
        /// </summary>
        private static Level ToLevel(LogType type)
        {
            switch (type)
            {
                case LogType.Log:
                    return Level.Debug;
                case LogType.Error:
                    return Level.Error;
                case LogType.Assert:
                    return Level.Error;
                case LogType.Warning:
                    return Level.Warning;
                case LogType.Exception:
                    return Level.Exception;
                default:
                    return Level.Debug;
            }
        }

        /// <summary>
        /// Combines the runtime platform name with a fixed store suffix, for example
        /// "Android-GooglePlay".
        /// </summary>
        private static string GetPlatformTag()
        {
            return Application.platform + "-" + "GooglePlay";
        }

        private static void EnsureOpen()
        {
            if (isOpen)
            {
                return;
            }

            // FileMode.Create truncates any existing file, so the log only holds entries since the
            // latest open; FileShare.Read lets ReadLog open it while it is being written.
            logPath = Application.persistentDataPath + "/log.txt";
            try
            {
                logStream = new System.IO.FileStream(logPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read);
                logWriter = new System.IO.StreamWriter(logStream);
                logWriter.WriteLine(GetApplicationId() + " / " + GetPlatformTag() + " (" + ReleaseInfo.Version + ")");
                logWriter.WriteLine("--------------------------------------------------------------------------------");
                // The callback is registered only after the file and header are written, so the
                // Debug.LogError in the catch below is not fed back into WriteEntry.
                Application.RegisterLogCallback(OnUnityLog);
            }
            catch (Exception e)
            {
                Debug.LogError("Can't create log file \"" + logPath + "\": " + e.Message);
            }
            isOpen = true;
        }

        /// <summary>
        /// Uses local time with zero-padded fields and milliseconds after a colon: "[YYYY/MM/DD
        /// hh:mm:ss:fff] ".
        /// </summary>
        private static string Timestamp()
        {
            DateTime now = DateTime.Now;

            return "[" + now.Year + "/" + now.Month.ToString("D2") + "/" + now.Day.ToString("D2") + " " +
                now.Hour.ToString("D2") + ":" + now.Minute.ToString("D2") + ":" + now.Second.ToString("D2") + ":" + now.Millisecond.ToString("D3") + "] ";
        }

        /// <summary>
        /// If EnsureOpen has never run, logPath is null and the open fails; any failure returns
        /// null and is reported through Debug.LogError, which reaches OnUnityLog when the callback
        /// is hooked.
        /// </summary>
        public static string ReadLog()
        {
            try
            {
                // ReadWrite sharing is needed because logStream still holds the file open for
                // writing.
                System.IO.FileStream stream = new System.IO.FileStream(logPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.IO.TextReader reader = new System.IO.StreamReader(stream);
                string text = reader.ReadToEnd();
                reader.Close();
                stream.Close();

                return text;
            }
            catch(Exception e)
            {
                Debug.LogError("Can't read log file \"" + logPath + "\": " + e.Message);
            }
            return null;
        }
    }
}
