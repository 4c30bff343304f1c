/*
 * Destroys its own game object a set number of seconds after starting.
 */
using UnityEngine;

public class DeleteAfterSeconds : MonoBehaviour
{
    public float seconds = 1f;

    void Start()
    {
        Destroy(gameObject, seconds);
    }
}
