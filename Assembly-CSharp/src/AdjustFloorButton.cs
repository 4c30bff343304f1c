/*
 * Raises the floor-adjust event with the serialized step when a hand presses this button, if any
 * handler is subscribed.
 */
using UnityEngine;

public class AdjustFloorButton : EventButton
{
    [SerializeField] private float increment = 0.005f;

    protected override void Activate()
    {
        if (EventLibrary.OnFloorAdjusted != null)
        {
            EventLibrary.OnFloorAdjusted(increment);
        }
    }
}
