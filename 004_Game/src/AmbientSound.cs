/*
 * Outside play mode, a clip dropped into Adding has its name appended to Sounds, and then the
 * Adding slot is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AmbientSound : MonoBehaviour
{
    public List<string> Sounds;
    public AudioClip Adding;
    public bool LoopOne;
    public int PauseMin;
    public int PauseMax;

    void Update()
    {
        if (!Application.isPlaying && Adding != null)
        {
            Sounds.Add(Adding.name);
            Adding = null;
        }
    }
}
