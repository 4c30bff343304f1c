/*
 * When activated, raises the scale-button event if it has any subscribers.
 */
using UnityEngine;

public class ScaleButton : EventButton
{
    protected override void Activate()
    {
        if (EventLibrary.OnScaleButtonPressed != null)
        {
            EventLibrary.OnScaleButtonPressed();
        }
    }
}
