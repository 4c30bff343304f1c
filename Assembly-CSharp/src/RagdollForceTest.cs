/*
 * Mouse test for ragdoll physics: a ray from the main camera through the cursor picks a collider
 * tagged Patient. The left button puts the owning RagdollManager into ragdoll and the right button
 * starts a hit reaction, and both push the hit body part along the ray.
 */
using UnityEngine;

using MLSpace;

public class RagdollForceTest : MonoBehaviour
{
    [SerializeField]
    private float force;

    private string patientTag = "Patient";

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RagDollWithForceV2();
        }

        if (Input.GetMouseButtonDown(1))
        {
            HitReaction();
        }
    }

    void RagDollWithForceV2()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.tag == patientTag)
            {
                RagdollManager r_manager = hit.transform.GetComponentInParent<RagdollManager>();
                BodyColliderScript hitBody = hit.transform.GetComponent<BodyColliderScript>();

                // Only the clicked body part, found by its BodyColliderScript index, receives the
                // force, which is the ray direction scaled by the force field.
                int[] indices = new int[] { hitBody.index };
                r_manager.startRagdoll(indices, ray.direction * force);
            }
        }
    }

    void HitReaction()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.tag == patientTag)
            {
                RagdollManager r_manager = hit.transform.GetComponentInParent<RagdollManager>();
                BodyColliderScript hitBody = hit.transform.GetComponent<BodyColliderScript>();

                int[] indices = new int[] { hitBody.index };
                r_manager.startHitReaction(indices, ray.direction * force);
            }
        }
    }
}
