/*
 * Holds bloom parameters and syncs them onto a camera's FastBloom component, adding the component
 * when bloom should show and destroying it otherwise.
 */
using UnityEngine;

[System.Serializable]
public class BloomSettings
{
    public bool IsBloomEnabled;
    public float Threshhold; 
    public float Intensity;
    public float BlurSize;

    public BloomSettings() { }

    /// <summary>
    /// Copies all four fields, so the new instance can be edited without touching the source;
    /// source must be non-null.
    /// </summary>
    public BloomSettings(BloomSettings source)
    {
        this.IsBloomEnabled = source.IsBloomEnabled;
        this.Threshhold = source.Threshhold;
        this.Intensity = source.Intensity;
        this.BlurSize = source.BlurSize;
    }

    /// <summary>
    /// bloomDisabled overrides IsBloomEnabled, so either flag being off removes the component; the
    /// values are reapplied on every call.
    /// </summary>
    public void ApplyToCamera(Camera camera, bool bloomDisabled)
    {
        var bloom = camera.gameObject.GetComponent<Tools.ImageEffects.FastBloom>();
        if (IsBloomEnabled && !bloomDisabled)
        {
            if (bloom == null)
            {
                bloom = camera.gameObject.AddComponent<Tools.ImageEffects.FastBloom>();
            }

            bloom.Intensity = Intensity;
            bloom.Threshhold = Threshhold;
            bloom.BlurSize = BlurSize;
        }
        else
        {
            if (bloom != null)
            {
                Object.Destroy(bloom);
            }
        }
    }
}
