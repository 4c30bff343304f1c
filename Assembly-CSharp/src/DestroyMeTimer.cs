/*
 * Destroys its own GameObject WaitSeconds after Start, using a coroutine that waits and then calls
 * Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyMeTimer : MonoBehaviour
{
    /// <summary>
    /// In seconds
    /// </summary>
    public float WaitSeconds = 2f;

    private void Start()
    {
        StartCoroutine(KillSelf());
    }

    private IEnumerator KillSelf()
    {
        yield return new WaitForSeconds(WaitSeconds);
        Destroy(gameObject);
    }
}
