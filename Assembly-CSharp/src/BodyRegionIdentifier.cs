using UnityEngine;

/// <summary>
/// determines what region of the body was hit for dynamic ragdoll impulses on
/// what's going to take a waking hit
/// </summary>
public class BodyRegionIdentifier : MonoBehaviour
{
    /// <summary>
    /// body region the collider/rigidbody belongs to
    /// </summary>
    [SerializeField]
    private BodyRegion region;

    private bool locked;

    public BodyRegion Region
    {
        get { return region; }
        set 
        {
            // Only the first assignment takes effect; the serialized value can still be replaced
            // that once.
            if(!locked)
            {
                region = value;
                locked = true;
            }
        }
    }
}
