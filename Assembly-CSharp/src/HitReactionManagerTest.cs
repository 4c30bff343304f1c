/*
 * Keyboard test hooks for the assigned RagdollManager: M blends back to Mecanim animation and N
 * starts ragdoll mode.
 */
using MLSpace;
using UnityEngine;
using RootMotion.FinalIK;

public class HitReactionManagerTest : MonoBehaviour
{
    [SerializeField]
    private RagdollManager manager;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            manager.blendToMecanim();
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            manager.startRagdoll();
        }
    }
}
