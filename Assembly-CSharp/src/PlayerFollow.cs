using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// This script handles the player following behaviors.
/// </summary>
public class PlayerFollow : MonoBehaviour
{
    /// <summary>
    /// Target player location.
    /// </summary>
    public Transform target;
    /// <summary>
    /// Target position offset.
    /// </summary>
    public Vector3 offset;
    public Vector3 position;

    /// <summary>
    /// This method executes at the start of the scene.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// This method executes at every frame update.
    /// </summary>
    void Update()
    {
        try
        {
            // The follower aims at the target minus the offset in world space, so the offset does
            // not rotate with the target.
            position = target.position - offset;
            GetComponent<NavMeshAgent>().destination = position;
            if (Vector3.Distance(position, transform.position) > 2)
            {
                // Speeds up to catch up when more than 2 units from its slot.
                GetComponent<NavMeshAgent>().speed = 6;
            }
            else
            {
                GetComponent<NavMeshAgent>().speed = 3.5f;
            }


            // Beyond 100 units the follower gives up: navigation stops, this script disables
            // itself and the player is marked as no longer joined.
            if (Vector3.Distance(position, transform.position) > 100)
            {
                GetComponent<NavMeshAgent>().enabled = false;
                this.enabled = false;
                Global.MyPlayer.isJoined = false;


            }
        }
        catch(System.Exception e)
        {
            Debug.Log("failure in playerfollow " + e);
            GetComponent<NavMeshAgent>().enabled = false;
            this.enabled = false;
            Global.MyPlayer.isJoined = false;

        }
    }
}
