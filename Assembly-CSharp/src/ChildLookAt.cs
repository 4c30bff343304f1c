using UnityEngine;

/// <summary>
/// point the child looks at
/// </summary>
public class ChildLookAt : MonoBehaviour
{
    /// <summary>
    /// parent we're looking at
    /// </summary>
    [SerializeField]
    private ParentLookAt parent;

    /// <summary>
    /// target to look at
    /// </summary>
    private Transform target;

    private void Update()
    {
        target = parent.Target;
        // A null target leaves LookAt to handle it each frame.
        transform.LookAt(target);
    }
}
