/*
 * When the RagdollManager reports its time end or blend end, disables it. If the ragdoll rig has
 * drifted more than 1.1 units from the parent, the parent moves to the rig, the rig's local
 * position is reset, and the patient script is synced to the new position.
 */
using MLSpace;
using UnityEngine;

public class RagdollDisabler : MonoBehaviour
{
    RagdollManager manager;
    [SerializeField] private GameObject parent;
    [SerializeField] private GameObject ragdollRig;
    [SerializeField] private SimplePatient patientScript;

    void Start()
    {
        manager = GetComponent<RagdollManager>();
        manager.OnTimeEnd += DisableRagdoll;
        manager.OnBlendEnd += DisableRagdoll;
    }

    private void OnDisable()
    {
        manager.OnTimeEnd -= DisableRagdoll;
        manager.OnBlendEnd -= DisableRagdoll;
    }

    private void DisableRagdoll()
    {
        manager.enabled = false;

        // Below 1.1 units, both positions are left as they are.
        if (Vector3.Distance(ragdollRig.transform.position, parent.transform.position) > 1.1f)
        {
            // The rig's position is copied before its local position is reset, so the order of
            // these steps matters.
            parent.transform.position = ragdollRig.transform.position;
            ragdollRig.transform.localPosition = Vector3.zero;
            patientScript.FinalSync(parent.transform.position);
        }
    }
}
