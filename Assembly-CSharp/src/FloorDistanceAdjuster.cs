using UnityEngine;
using Valve.VR;

/// <summary>
/// An equally redundant method of the BoxRaiser for adjusting the box according to the height marker on the player's body
/// </summary>
public class FloorDistanceAdjuster : MonoBehaviour
{

    /// <summary>
    /// Allows the floor to remain independent from the tracker height underneath it.
    /// Checks the floor height, and if it's not zero it'll wait a certain amount of time then set it to zero.
    /// If it is zero, it'll update the timer.
    /// </summary>
    void CheckHeight()
    {
        // Exact float comparison: any nonzero height, however small, counts as off the floor.
        if(transform.position.y != 0)
        {
            // The floor is snapped back only after it has stayed off zero for longer than timeSpan
            // seconds.
            if(timer + timeSpan < Time.time)
            {
                AdjustHeight();
            }
        }
        else
        {
            // While the floor sits at zero, the timer follows the current time, so the delay
            // counts from when it left zero.
            timer = Time.time;
        }
    }

    /// <summary>
    /// Sets the height of the floor to 0 and everything inherited from it.
    /// </summary>
    public void AdjustHeight()
    {
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
    }

    /// <summary>
    /// Seconds the floor may stay off zero before it is reset.
    /// </summary>
    float timeSpan = 2;
    float timer;
    
    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        CheckHeight();
    }
}
