/*
 * Tracks whether one foot is touching a specific floor object through trigger contact. It exposes
 * the result as State and raises OnFootLanded or OnFootLifted on each change so other components
 * can react to steps.
 */
using UnityEngine;

public class FootTracker : MonoBehaviour
{
    [SerializeField] private GameObject floor;
    
    [SerializeField] private FloorDistanceAdjuster adjuster;

    public enum FootState
    {
        Ground, 
        Air
    }

    private FootState state;

    public FootState State
    {
        get { return state; }
    }

    public delegate void FootLandedEvent(FootTracker foot);
    public event FootLandedEvent OnFootLanded;
    public delegate void FootLiftedEvent(FootTracker foot);
    public event FootLiftedEvent OnFootLifted;

    private void Start()
    {
        // The foot is assumed to start on the floor, before any trigger contact has been reported.
        state = FootState.Ground;
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only contact with the assigned floor object counts, and all other colliders are ignored.
        if (other.gameObject == floor)
        {
            state = FootState.Ground;
            if (OnFootLanded != null)
            {
                OnFootLanded(this);
            }
            Debug.Log(name + "Landed Down...");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == floor)
        {
            state = FootState.Air;
            if (OnFootLifted != null)
            {
                OnFootLifted(this);
            }
            Debug.Log(name + "Lifted Up...");
        }
    }
}
