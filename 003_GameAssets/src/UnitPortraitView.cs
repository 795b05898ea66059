/*
 * A UISprite subclass that shows a character portrait from the portrait atlas as a square, sliced,
 * top-left pivoted sprite. Its side is 128 DPI-scaled units for Normal and 105 for SelectedView. A
 * non-empty sprite name shows and resizes the portrait; an empty or null one hides the whole
 * object.
 */
using System;
using UnityEngine;
using Game;
using GameAssets;

/// <summary>
/// Вид портрета модели
/// </summary>
public class UnitPortraitView : UISprite
{
    /// <summary>
    /// Размер портрета вигета
    /// </summary>
    public enum Size
    {
        /// <summary>
        /// Обычный
        /// </summary>
        Normal,
        /// <summary>
        /// Редактор
        /// </summary>
        SelectedView
    }

    /// <summary>
    /// Размер вигета
    /// </summary>
    private Size portraitSize = Size.Normal;

    protected override void Awake()
    {
        base.Awake();

        // Pivot, type and atlas are fixed once here; the size is applied by the setters.
        this.pivot = Pivot.TopLeft;
        this.type = Type.Sliced;
        this.atlas = CharacterPortraits.Atlas();
    }

    public Size PortraitSize
    {
        get
        {
            return this.portraitSize;
        }
        set
        {
            this.portraitSize = value;
            // Changing the size resizes at once, even when no sprite is set.
            this.width = this.PixelSize;
            this.height = this.PixelSize;

            this.MakePixelPerfect();
        }
    }

    public string PortraitSprite
    {
        get
        {
            return this.spriteName;
        }
        set
        {
            this.spriteName = value;

            // A null or empty name deactivates the object instead of resizing it.
            if (!string.IsNullOrEmpty(this.spriteName))
            {
                NGUITools.SetActive(this.gameObject, true);
                this.width = this.PixelSize;
                this.height = this.PixelSize;
                this.MakePixelPerfect();
            }
            else
            {
                NGUITools.SetActive(this.gameObject, false);
            }
        }
    }

    private int PixelSize
    {
        get
        {
            // Any value other than SelectedView falls back to the Normal size.
            switch (this.portraitSize)
            {
                case Size.SelectedView:
                    return DpiScale.Scale(105);

                default:
                    return DpiScale.Scale(128);
            }
        }
    }
}
