// The start (stand-in for the Unity player): opens the build's first scene, "loader", whose GameObject holds the
// game's LoaderScene script, knows the scenes "proxy" and "main" (they have no content here and load empty),
// runs frames and prints the log, and ends when the game calls Application.Quit() or after a frame limit.
using System;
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
        return 0;
    }
}
