/*
 * Maps a hit-point fraction to a red/green colour through designer-set animation curves. Each
 * method divides hp by hpMax, evaluates one curve per channel, scales it to 0–255 and clamps it.
 * Blue is always 0 and alpha always 255.
 */
using UnityEngine;

public class CurveBook : ScriptableObject
{
    public AnimationCurve HitpointsPieCurveR;
    public AnimationCurve HitpointsPieCurveG;
    public AnimationCurve HitpointsPieInvertedCurveR;
    public AnimationCurve HitpointsPieInvertedCurveG;
    public Color32 ActionPointsColor;
    private static CurveBook _Instance;
    public static CurveBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (CurveBook) Resources.Load("Books/CurveBook", typeof(CurveBook));
        }
        return _Instance;
    }

    public Color32 GetHitpointsPieColor(int hp, int hpMax)
    {
        // The cast makes this float division. For example, hp 30 and hpMax 120 give 0.25.
        float time = (float) hp / hpMax;
        // A curve value of 0.8 becomes 204. Values outside 0–1 are clamped to the byte range
        // before the cast.
        int r = (int) Mathf.Clamp(HitpointsPieCurveR.Evaluate(time) * 255, 0, 255);
        int g = (int) Mathf.Clamp(HitpointsPieCurveG.Evaluate(time) * 255, 0, 255);
        return new Color32((byte) r, (byte) g, 0, 255);
    }

    public Color32 GetHitpointsPieInvertedColor(int hp, int hpMax)
    {
        float time = (float) hp / hpMax;
        // Same math as the normal pie, but read from the inverted curve pair.
        int r = (int) Mathf.Clamp(HitpointsPieInvertedCurveR.Evaluate(time) * 255, 0, 255);
        int g = (int) Mathf.Clamp(HitpointsPieInvertedCurveG.Evaluate(time) * 255, 0, 255);
        return new Color32((byte) r, (byte) g, 0, 255);
    }
}
