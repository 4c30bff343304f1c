/*
 * Smooths an object between networked position and rotation samples instead of snapping to each
 * one. AddTransform queues a sample and calls Lerp for the segment from lerpVectors[0] to
 * lerpVectors[1]. Update runs LerpAction each frame while isLerping, and on arrival LerpAction
 * drops the reached point and chains the next segment. Speed changes linearly across a segment,
 * from the previous segment's average speed to the new one's. The segment duration is this type's
 * entry in Global.Messaging.PositionUpdateRate plus an adaptive offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class LerpHandler : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the current segment's start and index 1 its target. lerpQuaternions must always
    /// stay the same length as this list.
    /// </summary>
    public List<Vector3> lerpVectors = new List<Vector3>();
    public List<Quaternion> lerpQuaternions = new List<Quaternion>();
    [Header("Settings")]
    public ObjectType type;
    public float lerpSpeed;
    [SerializeField]
    protected float SnapDistance = 50f;

    [Header("Lerp")]
    [SerializeField]
    private Vector3 startPos;
    [SerializeField]
    private Vector3 endPos;

    [SerializeField]
    private Quaternion startRot;
    [SerializeField]
    private Quaternion endRot;
    [Space]
    [SerializeField]
    private float velocityInitial;
    [SerializeField]
    private float velocityFinal;
    [SerializeField]
    private float acceleration;
    [SerializeField]
    private float startTime;
    [SerializeField]
    private float dist;
    [Space]
    public bool isLerping;
    [Space]
    public float offset = 0.06f;
    /// <summary>
    /// Set only when a Player component is on this object. Type PLAYER requires that component,
    /// because it moves through MoveUpdate.
    /// </summary>
    private Player playerScript;
    private GameObject lerpObj;

    public enum ObjectType
    {
        PLAYER,
        PATIENT,
        VEHICLE,
        OBJ
    }



    // Start is called before the first frame update
    private void Start()
    {
        lerpObj = gameObject;
        if (lerpObj.GetComponent<Player>() != null)
        {
            playerScript = lerpObj.GetComponent<Player>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (isLerping)
            LerpAction();
    }

    public void AddTransform(Vector3 _transform, Quaternion _quaternion)
    {
        lerpVectors.Add(_transform);
        lerpQuaternions.Add(_quaternion);

        if (lerpVectors.Count > 1 && lerpQuaternions.Count > 1)
        {

            // A third sample means the current segment is unfinished. Its percentage done is
            // measured before the target is dropped.
            if (lerpVectors.Count > 2 && lerpQuaternions.Count > 2)
            {

                float timePassed = Time.time - startTime;
                float distanceTraveled = Mathf.Abs(velocityInitial * timePassed + 0.5f * acceleration * Mathf.Pow(timePassed, 2));
                float percentOfJourneycompleted = 1f;

                if (dist > 0)
                {
                    percentOfJourneycompleted = distanceTraveled / dist;
                }
                else
                {
                    dist = dist;
                }

                // Arriving early (over 99.5% done) lengthens the duration by 0.001 s, and being
                // under halfway shortens it. Example: an interval of 0.1 with offset 0.06 gives
                // 0.16 s, and one early arrival makes it 0.161 s.
                if (percentOfJourneycompleted > .995f)
                {
                    offset += .001f;
                }
                else if (percentOfJourneycompleted < .5f)
                {
                    offset -= .001f;
                }
                // The intermediate target is dropped and the start is replaced by the current
                // pose. The new segment then runs from where the object is to the newest sample.
                lerpVectors.Remove(lerpVectors[1]);
                lerpQuaternions.Remove(lerpQuaternions[1]);
                lerpVectors[0] = transform.position;
                lerpQuaternions[0] = transform.rotation;

                if (Vector3.Distance(lerpVectors[0], lerpVectors[1]) > SnapDistance)
                {
                    lerpVectors[0] = lerpVectors[1];
                    if (type == ObjectType.PLAYER)
                    {
                        lerpObj.transform.position = lerpVectors[0];
                        lerpObj.transform.rotation = lerpQuaternions[0];
                        playerScript.MoveUpdate(lerpVectors[0], lerpQuaternions[0]);
                    }
                    else
                    {
                        lerpObj.transform.position = lerpVectors[0];
                        lerpObj.transform.rotation = lerpQuaternions[0];
                    }


                }


            }

            try
            {
                // With exactly two samples queued, the segment starts from the stored first
                // sample, not from the current pose.
                Lerp(lerpVectors[0], lerpVectors[1], lerpQuaternions[0], lerpQuaternions[1], Time.time);
            }
            catch
            {
                Debug.Log("LerpHandler/AddTransform/LerpVectors==1//Points not valid to lerping//Ln 166");
            }


        }
        else if (lerpVectors.Count == 1)
        {
            // A lone sample more than 50 units away is snapped to. This check uses a fixed 50, not
            // SnapDistance.
            if (Vector3.Distance(lerpVectors[0], transform.position) > 50)
            {
                if (type == ObjectType.PLAYER)
                {
                    lerpObj.transform.position = lerpVectors[0];
                    lerpObj.transform.rotation = lerpQuaternions[0];
                    playerScript.MoveUpdate(lerpVectors[0], lerpQuaternions[0]);
                }
                else
                {
                    lerpObj.transform.position = lerpVectors[0];
                    lerpObj.transform.rotation = lerpQuaternions[0];
                }

            }
            // Every single-sample start also lengthens the duration by 0.001 s.
            offset += .001f;
            try
            {
                Lerp(transform.position, lerpVectors[0], transform.rotation, lerpQuaternions[0], Time.time);
            }
            catch
            {
                Debug.Log("LerpHandler/AddTransform/LerpVectors==1//Points not valid to lerping//Ln 202");
            }
        }
        else
            Debug.Log("LerpHandler//AddTransform//Unhandled Lerp");


    }

    public void Lerp(Vector3 _startPos, Vector3 _endPos, Quaternion _startRot, Quaternion _endRot, float _startTime)
    {
        float adjustedLerpingTime = Global.Messaging.PositionUpdateRate[type] + offset;
        // Measured before startPos and endPos are replaced, so this is the previous segment's
        // length and velocityInitial is that segment's average speed.
        dist = Vector3.Distance(startPos, endPos);
        velocityInitial = dist / adjustedLerpingTime;

        startPos = _startPos;
        endPos = _endPos;
        startTime = _startTime;

        startRot = _startRot;
        endRot = _endRot;

        dist = Vector3.Distance(startPos, endPos);
        velocityFinal = dist / adjustedLerpingTime;

        // This acceleration makes the covered distance v0*T + 0.5*a*T^2 equal v1*T, the new
        // segment's length, once T has passed. Example: previous length 2, new length 4, T = 0.2
        // gives v0 = 10, v1 = 20, a = 100. At 0.2 s the distance is 2 + 2 = 4, which is 100% done.
        acceleration = 2f * (velocityFinal - velocityInitial) / adjustedLerpingTime;
        if (CheckIsNeeded())
            isLerping = true;

        float timePassed = Time.time - startTime;
        float distanceTraveled = Mathf.Abs(velocityInitial * timePassed + 0.5f * acceleration * Mathf.Pow(timePassed, 2));
        float percentOfJourneycompleted = 1f;

        if (dist > 0)
        {
            percentOfJourneycompleted = distanceTraveled / dist;
        }
        else
        {
            dist = dist;
        }
    }

    private bool CheckIsNeeded()
    {
        // Checks against the end pose Lerp has just set, so a single sample is checked too.
        if (Vector3.Distance(lerpObj.transform.position, endPos) > .01f || Quaternion.Angle(lerpObj.transform.rotation, endRot) > 1.5f)
        {
            return true;
        }
        return false;
    }

    public void LerpAction()
    {

        // Distance from the start along the speed ramp. With a negative acceleration this can
        // shrink or go negative, so the ratio is clamped to 0–1 below.
        float timePassed = Time.time - startTime;
        float distanceTraveled = velocityInitial * timePassed + 0.5f * acceleration * Mathf.Pow(timePassed, 2);
        float percentOfJourneycompleted = 1f;
        if (dist > 0)
        {
            percentOfJourneycompleted = distanceTraveled / dist;
        }
        //Check Valid
        percentOfJourneycompleted = percentOfJourneycompleted > 1 ? 1 : percentOfJourneycompleted;
        percentOfJourneycompleted = percentOfJourneycompleted < 0 ? 0 : percentOfJourneycompleted;

        try
        {

            float distance = Vector3.Distance(lerpObj.transform.position, endPos);
            Vector3 pos = Vector3.Lerp(startPos, endPos, percentOfJourneycompleted);
            Quaternion rot = Quaternion.Lerp(startRot, endRot, percentOfJourneycompleted);
            
            // PLAYER moves through Player.MoveUpdate, while other types set this transform
            // directly.
            if (type == ObjectType.PLAYER)
            {
                playerScript.MoveUpdate(pos, rot);
            }
            else
            {
                lerpObj.transform.position = pos;
                lerpObj.transform.rotation = rot;
            }
        }
        catch (System.Exception er)
        {
            Debug.Log("LerpHandler.LerpAction() threw an Error: " + er);
        }
        LagCheck();
        // Within 0.01 units of the target the segment ends: the pose snaps to the end and the
        // reached point is removed. If two samples remain, the next segment starts at once.
        if (Vector3.Distance(lerpObj.transform.position, endPos) < .01f)
        {
            isLerping = false;

            if (type == ObjectType.PLAYER)
                playerScript.MoveUpdate(endPos, endRot);
            else
            {
                transform.position = endPos;
                transform.rotation = endRot;
            }
            lerpVectors.RemoveAt(0);
            lerpQuaternions.RemoveAt(0);
            if (lerpVectors.Count >= 2)
            {
                Lerp(lerpVectors[0], lerpVectors[1], lerpQuaternions[0], lerpQuaternions[1], Time.time);
            }
        }
    }
    public void LagCheck()
    {

    }
    /// <summary>
    /// Both lists are cleared together to keep them parallel. A lerp in progress keeps running on
    /// its stored start and end.
    /// </summary>
    public void ClearPositions()
    {
        lerpVectors.Clear();
        lerpQuaternions.Clear();
    }

}
