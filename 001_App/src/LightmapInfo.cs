using UnityEngine;

/// <summary>
/// Настройки света для локации
/// </summary>
[System.Serializable]
public class LightmapInfo
{
    /// <summary>
    /// Тип света лайтмапы
    /// </summary>    
    public LightMode Mode;

    /// <summary>
    /// Цвет источника света от неба
    /// </summary>          
    public Color SkyLightColor;

    /// <summary>
    /// Интенсивность источника света от неба
    /// </summary>    
    public float SkyLightIntensity;

    /// <summary>
    /// Цвет отражений от дождя
    /// </summary>    
    public Color RainReflectionColor;

    /// <summary>
    /// Настройка блума
    /// </summary>
    public BloomSettings Bloom;

    /// <summary>
    /// Мультипликатор насыщенности света на юнита
    /// </summary>          
    public float UnitLightScale = 1f;

    /// <summary>
    /// Направление света
    /// </summary>    
    public Vector3 LightSourceDirection = new Vector3(0, 1, 1);

    /// <summary>
    /// Copies the sky, rain, unit-scale and direction values from a. Mode and Bloom keep this
    /// instance's own values. A null a throws NullReferenceException before any field changes.
    /// </summary>
    public void CopyFrom(LightmapInfo a)
    {
        // Color and Vector3 are structs, so later edits to a do not reach this instance.
        SkyLightColor = a.SkyLightColor;
        SkyLightIntensity = a.SkyLightIntensity;
        RainReflectionColor = a.RainReflectionColor;
        UnitLightScale = a.UnitLightScale;
        LightSourceDirection = a.LightSourceDirection;
    }
}
