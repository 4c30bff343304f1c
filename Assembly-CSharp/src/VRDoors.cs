/*
 * A door variant that appends its great-grandparent's name to its own name on Awake. Each frame
 * its rotation eases toward a target built from DefaultAngle, with one axis taken from
 * CurrentAngle; which axis depends on the hinge side and the up axis. Once the door settles while
 * moving, the door trigger returns to its stored position and rotation. OpenWithHandle flips the
 * open state and sends a request through Global.doors.
 */
using UnityEngine;

public class VRDoors : SimplifiedDoors
{
    [SerializeField]
    float speed = 0.5f;

    protected override void Awake()
    {
        // Needs at least three ancestor levels; otherwise parent.parent.parent is null and this
        // line throws.
        name += transform.parent.parent.parent.name;
        Initialization();
    }

    protected override void Update()
    {
        Quaternion toAngle = new Quaternion();

        if (Hinge == OpenDir.Bottom)
        {
            if (upAxis == UpAxis.Y)
            {
                toAngle = Quaternion.Euler(CurrentAngle.x, DefaultAngle.y, DefaultAngle.z);
            }
            else if (upAxis == UpAxis.Z)
            {
                toAngle = Quaternion.Euler(CurrentAngle.x, DefaultAngle.y, DefaultAngle.z);
            }
            else if (upAxis == UpAxis.X)
            {
                toAngle = Quaternion.Euler(DefaultAngle.x, DefaultAngle.y, CurrentAngle.z);
            }
        }
        if (Hinge == OpenDir.Side)
        {
            if (upAxis == UpAxis.Y)
            {
                toAngle = Quaternion.Euler(DefaultAngle.x, CurrentAngle.y, DefaultAngle.z);
            }
            else if (upAxis == UpAxis.Z)
            {
                toAngle = Quaternion.Euler(DefaultAngle.x, DefaultAngle.y, CurrentAngle.z);
            }
            else if (upAxis == UpAxis.X)
            {
                toAngle = Quaternion.Euler(CurrentAngle.x, DefaultAngle.y, DefaultAngle.z);
            }
        }

        if (transform.localRotation != toAngle)
        {
            // Each frame moves a fraction deltaTime × speed of the remaining angle: at 60 fps and
            // speed 0.5 that is about 0.83%, so the door approaches its target gradually. Unity's
            // quaternion inequality tolerates tiny differences, so the else branch is reached once
            // the rotation is close enough.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, toAngle, Time.deltaTime * speed);
        }
        else
        {
            if (moving)
            {
                try
                {
                    // Any exception here is swallowed and moving stays true, so the reset is tried
                    // again on the next settled frame.
                    doorTrig.transform.position = doorCtr;
                    doorTrig.transform.rotation = doorRot;
                    moving = false;
                }
                catch
                {
                }
            }
        }
    }


    // For the handle.
    public void OpenWithHandle()
    {
        if (!opened)
            opened = true;
        else
            opened = false;

        // The new state is stored on door before the request, so Global.doors receives the
        // intended open state.
        door.open = opened;
        Global.doors.RequestToOpenDoor(door);
    }

}
