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
    /// Copies the sky, rain, unit-scale and direction values from source. Mode and Bloom keep this
    /// instance's own values. A null source throws NullReferenceException before any field changes.
    /// </summary>
    public void CopyFrom(LightmapInfo source)
    {
        // Color and Vector3 are structs, so later edits to source do not reach this instance.
        SkyLightColor = source.SkyLightColor;
        SkyLightIntensity = source.SkyLightIntensity;
        RainReflectionColor = source.RainReflectionColor;
        UnitLightScale = source.UnitLightScale;
        LightSourceDirection = source.LightSourceDirection;
    }
}
