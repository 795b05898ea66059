/*
 * Data types for tutorial screens, plus a ScriptableObject book that holds them.
 * TutorialStateExtensions maps TutorialState values to and from positions in a fixed sequence.
 * TutorialImage, TutorialLabel and TutorialScreenInfo are serializable records whose Clone methods
 * copy every field. A screen clone also clones each label and image, so the copy shares no list or
 * element with its source. TutorialBook is loaded once from Resources and finds screens by state
 * through a cache built on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AITutorialState
{
    None,
    MoveForShot,
    MoveForGoodShot,
    MoveForCoverUsing,
    MoveForGrenadeUsing,
    MoveCloseForOverwatch
}

namespace App.Expressions
{
    public static class TutorialStateExtensions
    {
        /// <summary>
        /// The fixed sequence of states, built on first use by EnsureOrder.
        /// </summary>
        private static TutorialState[] order;

        static void EnsureOrder()
        {
            if (order == null)
            {
                order = new[] { 
                    TutorialState.Start, 
                    TutorialState.UnitSelection, 
                    TutorialState.UnitMoving, 
                    TutorialState.TurnEnding, 
                    TutorialState.Shot, 
                    TutorialState.GoodShot, 
                    TutorialState.CoverUsing, 
                    TutorialState.Overwatch, 
                    TutorialState.GrenadeUsing, 
                    TutorialState.HealthBox, 
                    TutorialState.CameraRotation, 
                    TutorialState.Done 
                };
            }
        }

        public static int ToIndex(this TutorialState state)
        {
            EnsureOrder();
            // Array.IndexOf returns -1 for a state that is not in the sequence.
            return Array.IndexOf<TutorialState>(order, state);
        }

        public static TutorialState ToState(this int index)
        {
            EnsureOrder();
            // Indexes outside the sequence fall back to Start, so the -1 that ToIndex can return
            // maps back to Start.
            return ((index < 0) || (index >= order.Length)) ? TutorialState.Start : order[index];
        }
    }
}

[Serializable]
public class TutorialImage
{
    public int X;
    public int Y;
    public string AtlasName;
    public string SpriteName;
    public bool CustomSize;
    public int Width;
    public int Height;

    public TutorialImage()
    {
    }

    public TutorialImage Clone()
    {
        var image = new TutorialImage();
        image.X = X;
        image.Y = Y;
        image.AtlasName = AtlasName;
        image.SpriteName = SpriteName;
        image.CustomSize = CustomSize;
        image.Width = Width;
        image.Height = Height;
        return image;
    }
}

[Serializable]
public class TutorialLabel
{
    public int X;
    public int Y;
    public string Text;
    public int Width;
    public CustomFontSize Size;

    public TutorialLabel()
    {
        Text = "";
        Width = 200;
        Size = CustomFontSize.Normal;
    }

    public TutorialLabel Clone()
    {
        var label = new TutorialLabel();
        label.Text = Text;
        label.X = X;
        label.Y = Y;
        label.Width = Width;
        label.Size = Size;
        return label;
    }
}

[Serializable]
public class TutorialScreenInfo
{
    public TutorialState State;
    public string Title;
    public string Description;
    public float PauseAfterComplete;
    public List<TutorialLabel> Labels;
    public List<TutorialImage> Images;
    public static int DefaultWidth = 800;
    public static int DefaultHeight = 340;

    public TutorialScreenInfo()
    {
        PauseAfterComplete = 1f;
        Labels = new List<TutorialLabel>();
        Images = new List<TutorialImage>();
    }
    public TutorialScreenInfo(TutorialState state)
        : this()
    {
        State = state;
    }

    public TutorialScreenInfo Clone()
    {
        var info = new TutorialScreenInfo();
        info.State = State;
        info.Title = Title;
        info.Description = Description;
        info.PauseAfterComplete = PauseAfterComplete;
        info.Labels = new List<TutorialLabel>();
        info.Images = new List<TutorialImage>();
        foreach (var label in Labels)
        {
            info.Labels.Add(label.Clone());
        }
        foreach (var image in Images)
        {
            info.Images.Add(image.Clone());
        }
        return info;
    }
}

public class TutorialBook : ScriptableObject
{
    public List<TutorialScreenInfo> Items = new List<TutorialScreenInfo>();
    /// <summary>
    /// Built from Items on the first GetScreen call and never rebuilt, so later changes to Items
    /// are not seen. With duplicate states, the last entry wins.
    /// </summary>
    private Dictionary<TutorialState, TutorialScreenInfo> cache;
    private static TutorialBook instance;

    public TutorialScreenInfo GetScreen(TutorialState state)
    {
        if (cache == null)
        {
            cache = new Dictionary<TutorialState, TutorialScreenInfo>();
            foreach (var screen in Items)
            {
                cache[screen.State] = screen;
            }
        }
        TutorialScreenInfo info;
        if (cache.TryGetValue(state, out info))
        {
            return info;
        }
        // Returns null when no screen has that state.
        return null;
    }

    public static TutorialBook GetInstance()
    {
        if (instance == null)
        {
            // Resources.Load returns null when the asset is missing; instance then stays null and
            // the load is tried again on the next call.
            instance = (TutorialBook)Resources.Load("Books/TutorialBook", typeof(TutorialBook));
        }
        return instance;
    }
}
