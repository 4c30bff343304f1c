/*
 * Gives the left and right hand objects box trigger colliders, sized from the serialized centers
 * and one shared size. Start delays creation by one second through Invoke, which calls
 * CreateHandTrigger by name, so hands set through SetHandReferences before then are the ones that
 * get colliders.
 */
using UnityEngine;

/// <summary>
/// meant to be used as a test script or anything
/// </summary>
public class HandTriggerActivator : MonoBehaviour
{
    [SerializeField]
    private GameObject leftHand;

    [SerializeField]
    private GameObject rightHand;

    [SerializeField]
    private Vector3 leftCenter;

    [SerializeField]
    private Vector3 rightCenter;

    [SerializeField]
    private Vector3 size;

    [SerializeField]
    private bool debug;

    private void Start()
    {
        Invoke("CreateHandTrigger", 1f);
    }

    private void Update()
    {
        if (debug)
        {
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                // With debug on, the Delete key reapplies the current center and size values to
                // the existing colliders, so inspector edits can be tried while running.
                ConfigureColliders(leftHand.GetComponent<BoxCollider>(), rightHand.GetComponent<BoxCollider>());
            }
        }
    }

    public void CreateHandTrigger()
    {
        leftHand.AddComponent<BoxCollider>();
        BoxCollider leftTrigger = leftHand.GetComponent<BoxCollider>();

        rightHand.AddComponent<BoxCollider>();
        BoxCollider rightTrigger = rightHand.GetComponent<BoxCollider>();

        ConfigureColliders(leftTrigger, rightTrigger);
    }

    public void SetHandReferences(GameObject left, GameObject right)
    {
        leftHand = left;
        rightHand = right;
    }

    private void ConfigureColliders(BoxCollider leftHandCollider, BoxCollider rightHandCollider)
    {
        leftHandCollider.center = leftCenter;
        leftHandCollider.size = size;
        leftHandCollider.isTrigger = true;

        rightHandCollider.center = rightCenter;
        rightHandCollider.size = size;
        rightHandCollider.isTrigger = true;
    }
}
