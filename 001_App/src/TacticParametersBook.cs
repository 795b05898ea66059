/*
 * Holds cover and hit-rate values in a singleton asset loaded from Resources. The field
 * initializers are defaults, and the asset's own stored values replace them when it loads.
 */
using UnityEngine;

public class TacticParametersBook : ScriptableObject
{
    private static TacticParametersBook instance;
    public int PartialCover = 50;
    public int FullCover = 80;
    public int BlockCover = 100;
    public int FullHitrate = 30;
    public int PartialHitrate = 10;

    public static TacticParametersBook GetInstance()
    {
        if (instance == null)
        {
            instance = (TacticParametersBook)Resources.Load("Books/TacticParametersBook", typeof(TacticParametersBook));
        }
        return instance;
    }
}
