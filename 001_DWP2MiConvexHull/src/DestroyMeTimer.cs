using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyMeTimer : MonoBehaviour
{
    /// <summary>
    /// In seconds
    /// </summary>
    public float WaitSeconds;

    private void Start()
    {
        WaitSeconds = 2f;
        StartCoroutine(KillSelf());
    }

    private IEnumerator KillSelf()
    {
        yield return new WaitForSeconds(WaitSeconds);
        Destroy(gameObject);
    }
}
