/*
 * Runs each registered callback once per frame through Unity's Update loop.
 */
using System;
using UnityEngine;

public class MiniTweenDispatcher : MonoBehaviour
{
    private Action updateHandlers;

    public void AddUpdateHandler(Action handler)
    {
        updateHandlers += handler;
    }

    public void RemoveUpdateHandler(Action handler)
    {
        updateHandlers -= handler;
    }

    protected void Update()
    {
        // The delegate is null before any handler is added or after all are removed.
        if (updateHandlers != null) updateHandlers();
    }
}
