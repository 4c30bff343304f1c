/*
 * Moves a configured transform to a destination behind a compositor grid fade. A move starts
 * either from the teleport button event, which carries a Transform, or from any listed
 * TeleportZone the camera enters. The fade starts at once, the move happens one second later, and
 * the grid fades back after a further 1.5 seconds. With carryAvatar set, the player's avatar is
 * parented to the moving object for that time so it travels along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class TeleportManager : MonoBehaviour
{
    [SerializeField]
    List<TeleportZone> zones;

    // Could be the CameraRig, some other moving object (like a minecart), or a player avatar when using paddles
    [SerializeField]
    Transform movingObject;

    [SerializeField]
    bool carryAvatar = false;
    
    private void OnEnable()
    {
        // Zones are subscribed only when the list is non-null and non-empty.
        EventLibrary.OnTeleportButtonPressed += Teleport;

        if(zones != null && zones.Count > 0)
        {
            foreach (TeleportZone zone in zones)
            {
                zone.OnTeleporterHit += Teleport;
            }
        }
    }

    private void OnDisable()
    {
        EventLibrary.OnTeleportButtonPressed -= Teleport;

        foreach(TeleportZone zone in zones)
        {
            zone.OnTeleporterHit -= Teleport;
        }
    }

    /// <summary>
    /// The two Teleport overloads let each event bind to the one that matches its delegate's
    /// parameter type.
    /// </summary>
    void Teleport(TeleportZone zone)
    {
        StartCoroutine(FadeOut(zone));
    }

    void Teleport(Transform destination)
    {
        StartCoroutine(FadeOut(destination));
    }

    #region Fading Coroutines

    IEnumerator FadeOut(Transform destination)
    {
        OpenVR.Compositor.FadeGrid(0.5f, true);

        if (carryAvatar)
        {
            Global.MyPlayer.Avatar.transform.SetParent(movingObject);
        }

        yield return new WaitForSeconds(1);

        movingObject.position = destination.position;
        movingObject.rotation = destination.rotation;

        // FadeIn runs as its own coroutine, so a full cycle is 1 s before the move plus 1.5 s
        // after it.
        StartCoroutine("FadeIn");
    }

    IEnumerator FadeOut(TeleportZone zone)
    {
        OpenVR.Compositor.FadeGrid(0.5f, true);

        if (carryAvatar)
        {
            Global.MyPlayer.Avatar.transform.SetParent(movingObject);
        }

        yield return new WaitForSeconds(1);

        movingObject.position = zone.ResultPosition;
        // ResultRotation holds Euler angles in degrees and is converted here.
        movingObject.rotation = Quaternion.Euler(zone.ResultRotation);

        // The target zone is deactivated so arriving inside it does not fire another teleport at
        // once; TeleportZone reactivates it when the camera leaves.
        zone.TargetZone.ToggleActive(false);

        StartCoroutine("FadeIn");
    }

    IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(1.5f);

        if (carryAvatar)
        {
            Global.MyPlayer.Avatar.transform.SetParent(null);
        }

        OpenVR.Compositor.FadeGrid(0.5f, false);
    }

    #endregion
}
