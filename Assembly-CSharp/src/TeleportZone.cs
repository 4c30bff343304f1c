/*
 * A trigger volume that raises OnTeleporterHit with itself when a collider tagged MainCamera
 * enters, but only while Global.SteamVR is true and the zone is active. It supplies a destination
 * position, an Euler rotation and a paired target zone. Leaving the zone re-enables it, which
 * undoes the deactivation a target zone gets on arrival.
 */
using UnityEngine;
using Valve.VR;

public class TeleportZone : MonoBehaviour
{
    public delegate void TeleporterHitEvent(TeleportZone zone);
    public event TeleporterHitEvent OnTeleporterHit;
    
    [SerializeField]
    Vector3 resultPosition;

    [SerializeField]
    Vector3 resultRotation;

    [SerializeField]
    TeleportZone targetZone;

    bool active = true;

    public bool Active
    {
        get
        {
            return active;
        }
    }

    public Vector3 ResultPosition
    {
        get
        {
            return resultPosition;
        }
    }

    public Vector3 ResultRotation
    {
        get
        {
            return resultRotation;
        }
    }

    public TeleportZone TargetZone
    {
        get
        {
            return targetZone;
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "MainCamera")
        {
            if (Global.SteamVR)
            {
                // Skips raising the event when nothing has subscribed; an inactive zone stays
                // silent until the camera exits it.
                if (OnTeleporterHit != null && active)
                {
                    OnTeleporterHit(this);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "MainCamera")
        {
            if (Global.SteamVR)
            {
                ToggleActive(true);
            }
        }
    }

    /// <summary>
    /// Used to make other teleportation triggers inactive.
    /// </summary>
    public void ToggleActive(bool state)
    {
        active = state;
    }
}
