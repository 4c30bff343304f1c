/*
 * Moves this object in response to steps reported by two FootTracker components. Lifting a foot
 * records its horizontal position as an anchor. Landing a foot sets a target offset by how far
 * that foot now sits from the anchor, and the object eases toward that target each frame. An idle
 * timer clears the leading foot once both feet have stayed on the ground for two seconds.
 */
using UnityEngine;

public class Walk : MonoBehaviour
{
    [SerializeField] private FootTracker leftFoot;
    [SerializeField] private FootTracker rightFoot;

    [SerializeField] private float speed;

    private FootTracker leadingFoot;

    private Vector3 anchorPoint = Vector3.zero;

    private Vector3 target = Vector3.zero;

    private Vector3 currentPosition = Vector3.zero;

    /// <summary>
    /// The timer starts running with a deadline of 0, so the first Update where Time.time is above
    /// 0 clears the leading foot and stops the timer.
    /// </summary>
    private bool timerRunning = true;

    private float idleTimer;
    
    private const float MAX_IDLE_TIME = 2f;

    private void Start()
    {
        target = transform.position;
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled Walk from receiving
        // step events.
        leftFoot.OnFootLanded += HandleStep;
        rightFoot.OnFootLanded += HandleStep;
        leftFoot.OnFootLifted += SetAnchorPoint;
        rightFoot.OnFootLifted += SetAnchorPoint;
    }

    private void OnDisable()
    {
        leftFoot.OnFootLanded -= HandleStep;
        rightFoot.OnFootLanded -= HandleStep;
        leftFoot.OnFootLifted -= SetAnchorPoint;
        rightFoot.OnFootLifted -= SetAnchorPoint;
    }

    private void Update()
    {
        RunIdleTimer();

        // Vector3.Lerp clamps its factor to the range 0–1, so once speed times deltaTime reaches 1
        // the object jumps straight to the target.
        transform.position = Vector3.Lerp(transform.position, target, speed * Time.deltaTime);
    }

    private void RunIdleTimer()
    {
        if (leftFoot.State == FootTracker.FootState.Ground && rightFoot.State == FootTracker.FootState.Ground)
        {
            if (!timerRunning)
            {
                timerRunning = true;
                // The timer starts only when both feet are down and it is stopped; a lift stops it
                // again through SetAnchorPoint.
                idleTimer = Time.time + MAX_IDLE_TIME;
            }
        }

        if (timerRunning)
        {
            if (Time.time > idleTimer)
            {
                ResetLeadingFoot();
            }
        }
    }

    private void ResetLeadingFoot()
    {
        leadingFoot = null;
        ResetIdleTimer();
    }

    private void SetAnchorPoint(FootTracker foot)
    {
        // Height is dropped so steps move the object only across the ground plane.
        anchorPoint = new Vector3(foot.transform.localPosition.x, 0, foot.transform.localPosition.z);
        ResetIdleTimer();
    }

    private void ResetIdleTimer()
    {
        idleTimer = 0;
        timerRunning = false;
    }

    private void HandleStep(FootTracker foot)
    {
        SetLeadingFoot(foot);
        CalculateTarget();
    }
    
    private void SetLeadingFoot(FootTracker foot)
    {
        if (leadingFoot == null)
        {
            leadingFoot = foot;
        }
        else if (foot != leadingFoot)
        {
            leadingFoot = foot;
        }
        
        // The position is captured at landing, so the step offset is applied to where the object
        // is now, not to the previous target.
        currentPosition = transform.position;
    }

    private void CalculateTarget()
    {
        // Example: an anchor at (0,0,0) and a landing foot at local (0,0,0.5) give tempTarget
        // (0,0,-0.5), so the target moves 0.5 forward in z from the captured position.
        Vector3 tempTarget = anchorPoint - leadingFoot.transform.localPosition;
        Vector3 cleanTemp = new Vector3(tempTarget.x, 0, tempTarget.z);
        target = currentPosition - cleanTemp;
    }
}
