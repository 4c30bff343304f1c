/*
 * Stores this object's Camera in Global.cam at Start so other code can reach it.
 */
using UnityEngine;

public class SetToGlobalCam : MonoBehaviour
{
    private void Start()
    {
        Global.cam = GetComponent<Camera>();
    }

    void Update()
    {
        
    }
}
