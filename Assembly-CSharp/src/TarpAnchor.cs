/*
 * Makes its own Rigidbody kinematic on any collision, which Tarp reads as the anchor coming to
 * rest.
 */
using UnityEngine;

public class TarpAnchor : MonoBehaviour
{
    void Start()
    {

    }

    private void OnCollisionEnter()
    {
        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    void Update()
    {

    }
}
