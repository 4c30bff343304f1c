/*
 * When activated, raises the teleport event with the Inspector-set destination transform, if
 * anything subscribes.
 */
using UnityEngine;

public class TeleportButton : EventButton
{
    [SerializeField]
    private Transform destination;

    protected override void Activate()
    {
        if(EventLibrary.OnTeleportButtonPressed != null)
        {
            EventLibrary.OnTeleportButtonPressed(destination);
        }
    }
}
