/*
 * Turns the object every frame to face its target around the vertical axis only.
 */
using UnityEngine;

public class ParentLookAt : MonoBehaviour
{
    [SerializeField] private Transform target;

    public Transform Target { get { return target; } }

    private void Start()
    {
        
    }

    private void Update()
    {
        LookAtTarget();
    }

    private void LookAtTarget()
    {
        transform.LookAt(target);

        // Only the yaw from LookAt is kept, so pitch and roll are dropped and the object stays
        // upright even when the target is above or below it.
        Quaternion flatrot = Quaternion.Euler(new Vector3(0f, transform.rotation.eulerAngles.y, 0f));
        transform.rotation = flatrot;
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }
}
