using UnityEngine;

/// <summary>
/// This script handles the logic of the compass.
/// </summary>
public class Compass : MonoBehaviour
{
    /// <summary>
    /// Indicator that north lies along the positive Z axis.
    /// </summary>
    public bool NorthZPos = true;
    /// <summary>
    /// Indicator that north lies along the negative Z axis.
    /// </summary>
    public bool NorthZNeg = false;
    /// <summary>
    /// Indicator that north lies along the positive X axis.
    /// </summary>
    public bool NorthXPos = false;
    /// <summary>
    /// Indicator that north lies along the negative X axis.
    /// </summary>
    public bool NorthXNeg = false;
    /// <summary>
    /// Stores the previously calculated angle to calculate future angle difference.
    /// </summary>
    private float lastangle;
    /// <summary>
    /// Current angle between north and the camera heading.
    /// </summary>
    private float angle;
    /// <summary>
    /// Holds a timer to keep front gun sound on.
    /// </summary>
    private float FsoundTimer;
    /// <summary>
    /// Holds a timer to keep back gun sound on.
    /// </summary>
    private float BsoundTimer;
    /// <summary>
    /// Holds a timer to keep left gun sound on.
    /// </summary>
    private float LsoundTimer;
    /// <summary>
    /// Holds a timer to keep right gun sound on.
    /// </summary>
    private float RsoundTimer;
    /// <summary>
    /// Stores the front gun sound gameobject.
    /// </summary>
    public GameObject Frontsound;
    /// <summary>
    /// Stores the back gun sound gameobject.
    /// </summary>
    public GameObject Backsound;
    /// <summary>
    /// Stores the left gun sound gameobject.
    /// </summary>
    public GameObject Leftsound;
    /// <summary>
    /// Stores the right gun sound gameobject.
    /// </summary>
    public GameObject Rightsound;
    /// <summary>
    /// Stores the heading gameobject.
    /// </summary>
    public GameObject Heading;
    /// <summary>
    /// Stores the anchor transform of the heading.
    /// </summary>
    public Transform anchor;
    /// <summary>
    /// Stores the active camera.
    /// </summary>
    public Camera ActiveCam;

    /// <summary>
    /// This method executes when the scene starts.
    /// </summary>
    void Start()
    {
        ActiveCam = Camera.main;
        Frontsound.SetActive(false);
        Backsound.SetActive(false);
        Leftsound.SetActive(false);
        Rightsound.SetActive(false);
    }

    /// <summary>
    /// This method executes every frame update.
    /// </summary>
    void Update()
    {
        // Any exception, such as an unassigned camera or sound object, is swallowed, and the
        // compass skips the rest of that frame.
        try
        {
            if (MapNorth.instance != null)
            {
                // Uses the difference of Y rotations in degrees, so the value can leave the
                // -180..180 range that AngleSigned returns; only the change from lastangle is
                // applied below.
                angle = MapNorth.instance.transform.eulerAngles.y - ActiveCam.transform.eulerAngles.y;
            }
            else if (NorthZPos)
                angle = AngleSigned(ActiveCam.transform.forward, Vector3.forward, Vector3.up);
            else if (NorthZNeg)
                angle = AngleSigned(ActiveCam.transform.forward, Vector3.back, Vector3.up);
            else if (NorthXPos)
                angle = AngleSigned(ActiveCam.transform.forward, Vector3.right, Vector3.up);
            else if (NorthXNeg)
                angle = AngleSigned(ActiveCam.transform.forward, Vector3.left, Vector3.up);


            // Rotates by the change since last frame rather than setting an absolute rotation, so
            // lastangle must stay in step with what has already been applied to Heading.
            Heading.transform.RotateAround(Heading.transform.position, -Heading.transform.forward, angle - lastangle);

            lastangle = angle;

            // Keeps the heading pinned to the anchor, since rotating in place can leave it
            // slightly off the anchor.
            Heading.transform.position = anchor.position;

            //Counts down the sound direction timers and disables directions whose timer has run out
            if (FsoundTimer > 0)
            {
                FsoundTimer -= Time.deltaTime;
            }
            else
            {
                (Frontsound).SetActive(false);
            }

            if (BsoundTimer > 0)
            {
                BsoundTimer -= Time.deltaTime;
            }
            else
            {
                (Backsound).SetActive(false);
            }

            if (LsoundTimer > 0)
            {
                LsoundTimer -= Time.deltaTime;
            }
            else
            {
                (Leftsound).SetActive(false);
            }

            if (RsoundTimer > 0)
            {
                RsoundTimer -= Time.deltaTime;
            }
            else
            {
                (Rightsound).SetActive(false);
            }
        }
        catch
        {
            Debug.Log("Error in compass file.");
        }
    }

    /// <summary>
    /// This method detect the direction of gun sound.
    /// </summary>
    /// <param name="loc">The position of the sound source.</param>
    public void GunSound(Vector3 loc)
    {
        Vector3 dir = loc - ActiveCam.transform.position;
        dir.y = 0;
        // A signed angle from -180 to 180 that is positive when the source lies clockwise of the
        // camera forward, seen from above.
        float angle = AngleSigned(ActiveCam.transform.forward, dir, Vector3.up);

        if (angle < 0)
        {
            // Maps the angle to 0..360 so each quadrant becomes one range check; for example, -30
            // becomes 330, which counts as front.
            angle += 360;
        }

        // Front covers a 90 degree arc centred on the camera forward, wrapping through 0.
        if (angle >= 315 || angle < 45)
        {
            // Each shot keeps the indicator lit for 0.2 seconds, and repeated shots from the same
            // side reset the timer.
            FsoundTimer = 0.2f;
            (Frontsound).SetActive(true);
        }
        else if (angle >= 135 && angle < 225)
        {
            BsoundTimer = 0.2f;
            (Backsound).SetActive(true);
        }
        else if (angle >= 225 && angle < 315)
        {
            LsoundTimer = 0.2f;
            (Leftsound).SetActive(true);
        }
        else if (angle >= 45 && angle < 135)
        {
            RsoundTimer = 0.2f;
            (Rightsound).SetActive(true);
        }
    }

    /// <summary>
    /// This method calculats signed angle from two vectors origin from same point.
    /// </summary>
    /// <param name="v1">forward vector.</param>
    /// <param name="v2">Target vector.</param>
    /// <param name="n">Up axis of rotation.</param>
    /// <returns>The signed angle in degrees.</returns>
    float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Atan2 of the up-projected cross product over the dot product gives the signed angle
        // between the vectors about n; flat vectors are not needed, because only the component
        // along n counts.
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
}
