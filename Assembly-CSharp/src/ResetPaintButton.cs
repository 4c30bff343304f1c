/*
 * When activated, raises the reset-paint event if anything subscribes to it.
 */
using UnityEngine;

public class ResetPaintButton : EventButton
{
    protected override void Activate()
    {
        if (EventLibrary.OnResetPaint != null)
        {
            EventLibrary.OnResetPaint();
        }
    }
}
