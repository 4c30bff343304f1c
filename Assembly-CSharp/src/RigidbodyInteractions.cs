using UnityEngine;

public class RigidbodyInteractions : MonoBehaviour
{
    public float pushPower = 2.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Called when a CharacterController on this object touches a collider while moving.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;

        // no rigidbody
        if (body == null || body.isKinematic)
            return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f)
            return;

        // Push sideways only, along the move
        body.velocity = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z) * pushPower;
    }
}
