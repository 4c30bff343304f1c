using UnityEngine;

/// <summary>
/// Simple teleportation logic for the player - assigned to teleportation "door" objects in the scene
/// </summary>
public class PlayerTeleporter : MonoBehaviour
{
    [SerializeField] private Transform destination;
    [SerializeField] private Transform exit;

    private PlayerTeleporter exitTeleporter;

    public Transform Exit
    {
        get
        {
            return exit;
        }
    }

    /// <summary>
    /// destination must be assigned before Start runs, because GetComponent is called on it without
    /// a null check.
    /// </summary>
    private void Start()
    {
        exitTeleporter = destination.GetComponent<PlayerTeleporter>();
    }

    /// <summary>
    /// Teleport - moves the player to the destination. If the destination is a teleporter, we move the player to its exit position and rotation, otherwise to the destination itself.
    /// </summary>
    /// <param name="obj"></param>
    public void Teleport(Transform obj)
    {
        if (destination == null)
        {
            return;
        }

        // If the destination has no PlayerTeleporter, the object lands on the destination itself.
        // If it does, the object lands on that teleporter's exit transform instead.
        if (exitTeleporter == null)
        {
            obj.position = destination.position;
            obj.rotation = destination.rotation;
        }
        else
        {
            // The exit transform should sit outside the destination door's trigger, so the
            // arriving object does not set that door off and get sent back.
            obj.position = exitTeleporter.Exit.position;
            obj.rotation = exitTeleporter.Exit.rotation;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged "Player" are moved. For this callback to fire, one of the two
        // colliders must be a trigger and a Rigidbody must be involved.
        if (other.tag == "Player")
        {
            Teleport(other.transform);
        }
    }
}
