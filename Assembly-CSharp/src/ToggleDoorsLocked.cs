/*
 * Its Start and Update methods are empty, so attaching it has no effect.
 */
using UnityEngine.UI;
using UnityEngine;

public class ToggleDoorsLocked : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}
