/*
 * Smooths networked movement by keeping the two most recent position fixes and interpolating
 * position and Euler rotation between them by the time elapsed since the older fix. Add feeds
 * fixes in, Position and Rotation read the blend, and CheckForMotion compares the two stored
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LerpManager
{
    List<PositionFixInterface> fixes;

    public LerpManager()
    {
        fixes = new List<PositionFixInterface>();
    }

    public void Add(PositionFixInterface fix)
    {
        if (fixes.Count == 2)
        {
            fixes.RemoveAt(0);
        }
        // The first fix is stored twice, so the list holds two identical entries and reads already
        // see Count 2 with a zero interval.
        if (fixes.Count == 0)
        {
            fixes.Add(fix);
        }

        fixes.Add(fix);
    }

    public void Clear()
    {
        fixes.Clear();
    }

    public Vector3 Position
    {
        get { return calcPosition; }
    }

    public Vector3 Rotation
    {
        get { return calcRotation; }
    }

    private Vector3 calcPosition
    {
        get
        {
            Vector3 result = new Vector3(0.0f, 0.0f, 0.0f);
            if (fixes.Count == 1)
            {
                result = fixes[0].Position;
            }
            else if (fixes.Count == 2)
            {
                // Vector3.Lerp clamps its fraction, so with fixes at 10.0 and 10.2, a time of 10.1
                // gives the midpoint, while 10.3 gives Percent 1.5 and the newer position.
                result = Vector3.Lerp(fixes[0].Position, fixes[1].Position, Percent);
            }

            return result;
        }
    }

    public bool CheckForMotion()
    {
        bool moving = false;
        if (fixes.Count == 1)
        {
            moving = false;
        }
        else if (fixes.Count == 2)
        {
            if (fixes[0].Position == fixes[1].Position)
            {
                moving = false;
            }
            else if (fixes[0].Position != fixes[1].Position)
            {
                moving = true;
            }
         
        }
        return moving;
    }

    private Vector3 calcRotation
    {
        get
        {
            Vector3 result = new Vector3(0.0f, 0.0f, 0.0f);
            if (fixes.Count == 1)
            {
                result = fixes[0].Rotation;
            }
            else if (fixes.Count == 2)
            {
                // Rotation is blended per Euler component, not as a quaternion.
                result = Vector3.Lerp(fixes[0].Rotation, fixes[1].Rotation, Percent);
            }

            return result;
        }
    }

    float Interval
    {
        get
        {
            if (fixes.Count < 2)
            {
                return 0.0f;
            }
            return fixes[1].FixTime - fixes[0].FixTime;
        }
    }

    float Percent
    {
        get
        {
            // Defaults to 1, the newer fix, when neither condition holds, e.g. two fixes with
            // equal times read at or after that time.
            float p = 1.0f;
            if (Interval > 0.0f || Time.time + Interval < fixes[1].FixTime + Interval)
            {
                p = (Time.time - fixes[0].FixTime) / Interval;
            }

            return p;
        }
    }
}
