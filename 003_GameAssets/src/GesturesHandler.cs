using System;
using System.Collections.Generic;
using App;
using Backends;
using UnityEngine;

/// <summary>
/// The gesture front end: every frame it hands the device's touches to App.TouchInput and shows
/// the taps, pinch, rotation, drag and swipe that it finds. A touch that begins is unhandled until
/// UI code that acts on it clears IsUnhandledTouch, so the gestures do not act on it as well.
/// </summary>
public class GesturesHandler : ImmortalBehaviour
{
    private readonly TouchInput touchInput = new TouchInput();

    public bool IsUnhandledTouch = false;

    public Vector2? PrimaryTouch
    {
        get { return touchInput.PrimaryTouch; }
    }

    public Vector2? SecondaryTouch
    {
        get { return touchInput.SecondaryTouch; }
    }

    public bool HasTouches
    {
        get { return touchInput.HasTouches; }
    }

    public static GesturesHandler Instance
    {
        get { return GetInstance<GesturesHandler>(); }
    }

    public GestureState Gesture
    {
        get { return touchInput.Gesture; }
    }

    public PinchState Pinch
    {
        get { return touchInput.Pinch; }
    }

    public bool SwipeDetected
    {
        get { return touchInput.SwipeDetected; }
    }

    public event Action<Vector2, bool> TapPerformed
    {
        add { touchInput.TapPerformed += value; }
        remove { touchInput.TapPerformed -= value; }
    }

    public event Action<PointerEvent> TouchEnded
    {
        add { touchInput.TouchEnded += value; }
        remove { touchInput.TouchEnded -= value; }
    }

    public event Action<PointerEvent> TouchPairEnded
    {
        add { touchInput.TouchPairEnded += value; }
        remove { touchInput.TouchPairEnded -= value; }
    }

    public event Action<float> RotationChanged
    {
        add { touchInput.RotationChanged += value; }
        remove { touchInput.RotationChanged -= value; }
    }

    public event Action AllTouchesReleased
    {
        add { touchInput.AllTouchesReleased += value; }
        remove { touchInput.AllTouchesReleased -= value; }
    }

    protected void Update()
    {
        // A new list every frame: TouchInput keeps the last one to drop a finger's repeated end.
        List<TouchSample> touches = new List<TouchSample>();
        foreach (Touch touch in Input.touches)
        {
            touches.Add(touch);
        }
        touchInput.ProcessTouches(touches, Time.time);
        if (touchInput.PrimaryTouch.HasValue)
        {
            IsUnhandledTouch = true;
        }
    }
}
