// The start (stand-in for the Unity player): opens the build's first scene, "loader", whose GameObject holds the
// game's LoaderScene script, knows the scenes "proxy" and "main" (they have no content here and load empty),
// runs frames, prints the log (Unity's, as it goes, then the game's own log file), and ends when the game calls Application.Quit() or after a frame limit.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

internal static class Program
{
    private static int Main(string[] args)
    {
        int frameLimit = args.Length > 0 ? int.Parse(args[0]) : 600;
        Type loaderScene = Assembly.Load("Assembly-CSharp").GetType("LoaderScene");
        if (loaderScene == null)
        {
            Console.WriteLine("Player: the first scene's script LoaderScene is not in the build.");
            return 1;
        }
        PlayerLoop.AddScene("loader", () => new GameObject("LoaderScene").AddComponent(loaderScene));
        PlayerLoop.AddScene("proxy");
        PlayerLoop.AddScene("main");
        PlayerLoop.LoadFirstScene();
        int frames = PlayerLoop.Run(frameLimit);
        Console.WriteLine(PlayerLoop.QuitRequested
            ? "Player: the game quit after " + frames + " frame(s)."
            : "Player: stopped at the frame limit (" + frames + " frames).");
        Console.WriteLine("Player: target frame rate " + Application.targetFrameRate + ", level '" + Application.loadedLevelName + "'.");
        string gameLog = Path.Combine(Application.persistentDataPath, "log.txt");
        if (File.Exists(gameLog))
        {
            Console.WriteLine("Player: the game's log, " + gameLog + ":");
            using (StreamReader reader = new StreamReader(new FileStream(gameLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Console.Write(reader.ReadToEnd());
            }
        }
        return 0;
    }
}
