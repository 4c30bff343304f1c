using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// Cam Position Sync
/// 
/// This moves the camera around and repositions the CamTarget based on whether the user is aiming and how far away
/// the intent of the raycast is from the hit of said raycast.
/// </summary>
public class CameraPositionSync : MonoBehaviour
{
    /// <summary>
    /// Current position of head
    /// </summary>
    public GameObject Cammount;
    /// <summary>
    /// This is where the CAMERA is actually pointed,
    /// Esentially - where the "source of the camera" is in a 3rd Person game
    /// </summary>
    public GameObject Target;

    /// <summary>
    /// This is where the player actually aims
    /// </summary>
    public GameObject MeasureSpot;
    
    /// <summary>
    /// Min distance to redirect the Target to the camera aim
    /// </summary>
    public float MinimumAimDistance = 1.4f;

    public Vector3 playertar = Vector3.zero;

    /// <summary>
    /// IK to redirect the Target to the camera aim
    /// </summary>
    public AimIK AimingIK;

    void Start()
    {

    }

    void Update()
    {
        // The camera follows the head mount only on the local player's actor, and only outside
        // camera-mount, driving and passenger modes. Update moves the camera before LateUpdate
        // places the target.
        if (transform.root.transform.name == "Actor_MyPlayer" && !Global.MyPlayer.CamMount && !Global.MyPlayer.isDriving && !Global.MyPlayer.isPassenger)
        {
            Global.cam.transform.position = Cammount.transform.position;
        }
    }

    void LateUpdate()
    {
        if (transform.root.transform.name == "Actor_MyPlayer" && !Global.MyPlayer.CamMount && !Global.MyPlayer.isDriving && !Global.MyPlayer.isPassenger)
        {
            if (MeasureSpot != null)
            {
                // An aim point farther than MinimumAimDistance from the gun IK target turns aiming
                // IK on and makes the target follow the gun target. Within that distance IK is
                // turned off and forceSul is set.
                if (Vector3.Distance(MeasureSpot.transform.position, Global.MyPlayer.IKGunTarget) > MinimumAimDistance)
                {
                    if (!AimingIK.enabled && Global.MyPlayer.isAiming)
                    {
                        Global.MyPlayer.forceSul = false;
                        AimingIK.enabled = true;
                    }
                    Target.transform.position = Global.MyPlayer.IKGunTarget;
                }
                else
                {
                    if (AimingIK.enabled && Global.MyPlayer.isAiming)
                    {
                        AimingIK.enabled = false;
                        Global.MyPlayer.forceSul = true;
                    }
                }
                // The target's rotation is reset to identity every frame, so only its position
                // carries aim.
                Target.transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
        else
        {
            // Other actors, and vehicle or camera-mount modes, park the target at playertar, which
            // defaults to the world origin.
            Target.transform.position = playertar;
            Target.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
