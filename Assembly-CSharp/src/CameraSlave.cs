using UnityEngine;

/// <summary>
/// camera component for troubleshooting clients
/// main player's avatar has this component parenting a MainCam camera component
/// here's to hoping we don't go fucking insane with this
/// </summary>
public class CameraSlave : MonoBehaviour
{
    /// <summary>
    /// lock onto player target
    /// </summary>
    private bool snapped;

    /// <summary>
    /// client player being viewed
    /// </summary>
    private Player target;
    /// <summary>
    /// player we're currently viewing
    /// </summary>
    public Player Target
    {
        get { return target; }
    }

    /// <summary>
    /// for smoothing out the camera between clients
    /// </summary>
    private LerpManager lerpManager;

    private void Start()
    {
        lerpManager = new LerpManager();
        // Seeds the lerp with the current pose so the first follow step starts from here.
        AddFix(this.transform.position, this.transform.rotation.eulerAngles);
    }

    private void Update()
    {
        if (snapped)
        {
            CheckCamStatus();
        }
    }

    private void AddFix(Vector3 pos, Vector3 rot)
    {
        lerpManager.Add(new PositionFix(pos, rot));
    }

    private void CheckCamStatus()
    {
        // A destroyed target compares equal to null under Unity's rules, which ends following.
        if (target == null)
        {
            snapped = false;
            return;
        }

        UpdateCamPosition();
    }

    /// <summary>
    /// freeing the camera, likely temporary functionality
    /// </summary>
    public void ResetCam()
    {
        // Clearing the target also stops following on the next Update, because CheckCamStatus sees
        // the null.
        target = null;        
    }

    /// <summary>
    /// updates the position of the camera slave
    /// </summary>
    private void UpdateCamPosition()
    {
        // A new pose sample is added every frame and the camera takes the smoothed result.
        AddFix(target.MainCamPos, target.MainCamRot.eulerAngles);
        Camera.main.transform.position = lerpManager.Position;
        Camera.main.transform.rotation = Quaternion.Euler(lerpManager.Rotation);
    }

    public void SnapToPlayerCam(Player p)
    {
        target = p;
        snapped = true;
    }
}
