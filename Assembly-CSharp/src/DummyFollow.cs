/*
 * Copies the target's world position and rotation onto this object every frame.
 */
using UnityEngine;

public class DummyFollow : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    void Start()
    {

    }

    void Update()
    {
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}
