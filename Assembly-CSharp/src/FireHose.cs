/*
 * Aims a hose with the mouse and drives its spray, on/off UI and cursor visibility. For the local
 * hose, Update turns each frame's mouse movement into clamped pitch and yaw, starting from what
 * Init read off the transform. A right-button press and a right-button release each call the
 * parameterless ToggleHose and then send the matching state with this user's id. That toggle does
 * nothing unless isHoseActive is set, while ToggleHose(bool) sets an explicit state with no such
 * check.
 */
using UnityEngine;

public class FireHose : MonoBehaviour
{
    [Header("Values for Hose Movement")]
    [SerializeField] private float speed = 100f;

    [Header("If Is Testing Set True")]
    [SerializeField] bool isTesting;

    [Header("Allows The Hose To Function")]
    public bool isHoseActive = false;

    [Header("For Other Firefighter Hoses")]
    public bool isOtherHose = false;

    [Header("Fire Hose Particle System")]
    [SerializeField] ParticleSystem fireHose;
    [SerializeField] bool isHoseOn = false;
    [SerializeField] float y;
    [SerializeField] float x;
    [SerializeField] float clampYMin;
    [SerializeField] float clampYMax;
    [SerializeField] float clampXMin;
    [SerializeField] float clampXMax;

    [Header("Fire Hose UI")]
    [SerializeField] GameObject fireHoseOn;
    [SerializeField] GameObject fireHoseOff;
    [SerializeField] int thisHose = 0;

    void Start()
    {
        Init();

        if(isTesting)
        {
            Cursor.lockState = CursorLockMode.Confined;
            isHoseActive = true;
        }

    }

    void Update()
    {
        if (!isOtherHose)
        {
            float _verticalInput = Input.GetAxis("Mouse Y");
            float _horijontalInput = Input.GetAxis("Mouse X");

            // Mouse deltas are scaled by speed: with speed 100 and a Mouse Y of 0.02, y drops by 2
            // degrees. Subtracting makes moving the mouse up tilt the hose up.
            y -= _verticalInput * speed;
            x += _horijontalInput * speed;
            // The clamp works on the accumulated value, which Init seeds from localEulerAngles in
            // the 0 to 360 range. A starting pitch of -10 therefore arrives as 350, and a range of
            // -30 to 30 would snap it to 30.
            y = Mathf.Clamp(y, clampYMin, clampYMax);
            x = Mathf.Clamp(x, clampXMin, clampXMax);


            transform.localEulerAngles = new Vector3(y, x, 0f);

            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                ToggleHose();
                // The message goes out whether or not the toggle changed anything, since
                // isHoseActive only gates the local call.
                SFSManager.main.SFSMessage_ToggleHose(true, SFSManager.main.thisUser.Id);
            }

            if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                ToggleHose();
                SFSManager.main.SFSMessage_ToggleHose(false, SFSManager.main.thisUser.Id);
            }
        }
    }

    public void Init()
    {
        // y holds the pitch and x the yaw, as Update uses them.
        y = transform.localEulerAngles.x;
        x = transform.localEulerAngles.y;
        fireHose = GetComponentInChildren<ParticleSystem>();
        fireHoseOn.SetActive(false);
        fireHoseOff.SetActive(true);
    }

    public void ToggleHose()
    {
        if (isHoseActive)
        {
            if (isHoseOn)
            {
                isHoseOn = false;
                fireHose.Stop();
                fireHoseOn.SetActive(false);
                fireHoseOff.SetActive(true);
                Cursor.visible = true;
            }
            else
            {
                isHoseOn = true;
                fireHose.Play();
                fireHoseOn.SetActive(true);
                fireHoseOff.SetActive(false);
                Cursor.visible = false;
            }
        }
    }

    public void ToggleHose(bool _toggle)
    {
        if (_toggle)
        {
            isHoseOn = true;
            fireHose.Play();
            fireHoseOn.SetActive(true);
            fireHoseOff.SetActive(false);
            Cursor.visible = false;
        }
        else
        {
            isHoseOn = false;
            fireHose.Stop();
            fireHoseOn.SetActive(false);
            fireHoseOff.SetActive(true);
            Cursor.visible = true;
        }
    }
}
