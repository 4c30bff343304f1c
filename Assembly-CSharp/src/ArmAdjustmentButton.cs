/*
 * Raises the arm-adjust event with the serialized sign when a hand presses this button, if any
 * handler is subscribed.
 */
using UnityEngine;

public class ArmAdjustmentButton : EventButton
{
    [Tooltip("Enter +1 to grow arms or -1 to srhink arms...")]
    [SerializeField] private int sign;

    protected override void Activate()
    {
        if (EventLibrary.OnArmsAdjusted != null)
        {
            EventLibrary.OnArmsAdjusted(sign);
        }
    }
}
