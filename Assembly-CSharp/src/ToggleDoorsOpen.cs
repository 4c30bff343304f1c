/*
 * When activated, raises the door-toggle event with the open flag, so each button instance is set
 * up to either open or close.
 */
using UnityEngine;

public class ToggleDoorsOpen : EventButton
{
    [Tooltip("True to open all doors, false to close all doors")]
    [SerializeField]
    private bool open;

    protected override void Activate()
    {
        if(EventLibrary.OnToggleDoorsOpen != null)
        {
            EventLibrary.OnToggleDoorsOpen(open);
        }
    }
}
