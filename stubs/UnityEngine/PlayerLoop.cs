// The host's side of the engine stand-in (not Unity API): what the Unity player does around the game's code. It
// holds the build's scene list, loads the first scene, runs frames, and lets the player or a test set the device
// (platform, screen, language, data folders) and put input in.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class PlayerLoop
    {
        // Adds a scene to the build settings; its content (if any) creates the scene's objects when it loads.
        public static void AddScene(string name, Action content = null)
        {
            World.scenes.Add(name);
            World.sceneContents[name] = content;
        }

        public static void LoadFirstScene()
        {
            World.LoadScene(World.scenes[0]);
        }

        public static void RunFrame()
        {
            World.RunFrame();
        }

        // Runs frames until the game quits or the limit is reached; returns the number of frames run.
        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (!World.quitRequested && frames < maxFrames)
            {
                World.RunFrame();
                frames++;
            }
            return frames;
        }

        public static bool QuitRequested
        {
            get { return World.quitRequested; }
        }

        public static bool IsEditor
        {
            get { return Application.editor; }
            set { Application.editor = value; }
        }

        // False: the editor out of play mode, where frames run only the [ExecuteInEditMode] scripts.
        public static bool IsPlaying
        {
            get { return Application.playing; }
            set { Application.playing = value; }
        }

        public static RuntimePlatform Platform
        {
            get { return Application.runtimePlatform; }
            set { Application.runtimePlatform = value; }
        }

        public static SystemLanguage SystemLanguage
        {
            get { return Application.language; }
            set { Application.language = value; }
        }

        public static bool DebugBuild
        {
            get { return Debug.isDebugBuild; }
            set { Debug.isDebugBuild = value; }
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.screenWidth = width;
            Screen.screenHeight = height;
            Screen.screenDpi = dpi;
        }

        // The folder that holds persistentDataPath, temporaryCachePath and the other data folders.
        public static string DataFolder
        {
            get { return Application.dataFolder; }
            set { Application.dataFolder = value; PlayerPrefs.Forget(); }
        }

        public static string ResourcesFolder
        {
            get { return Resources.Root; }
            set { Resources.root = value; Resources.Forget(); }
        }

        // The project's own layers, as its tag manager names them.
        public static void AddLayer(string name, int layer)
        {
            LayerMask.layers[name] = layer;
        }

        // An input event for the next OnGUI pass (GUI coordinates: y counts from the top).
        public static void QueueGuiEvent(EventType type, Vector2 mousePosition, int clickCount = 1)
        {
            GUI.pendingEvents.Enqueue(new Event { type = type, mousePosition = mousePosition, clickCount = clickCount });
        }

        // The touches that Input reports from now on, kept frame after frame until set again; none clears them.
        public static void SetTouches(params Touch[] touches)
        {
            Input.current = (Touch[])touches.Clone();
        }

        // The player log since the last reset, one entry per message as printed ("Error: …", "Warning: …" or
        // the plain text of a Debug.Log).
        public static IList<string> Log
        {
            get { return Debug.printed; }
        }

        // The peer (a device on the in-process network, 0 unless a test plays a second one) that calls are made as;
        // objects belong to the peer they are made on.
        public static int Peer
        {
            get { return Network.current; }
            set { Network.current = value; }
        }

        // What the last OnGUI repaint pass drew.
        public static IList<GuiDrawCall> LastGuiFrame
        {
            get { return GUI.lastFrame; }
        }

        // Back to a fresh player: every object destroyed, no scenes, time at zero, no quit requested.
        public static void Reset()
        {
            World.Reset();
            GUI.pendingEvents.Clear();
            Debug.printed.Clear();
            GUI.lastFrame = new List<GuiDrawCall>();
            Input.current = new Touch[0];
            Application.targetFrameRate = -1;
            Application.playing = true;
            Network.Reset();
        }
    }
}
