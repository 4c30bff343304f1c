using MLSpace;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// caches the position of all of the ragdoll bones as their
/// position and rotation gets tosses around from physics
/// *made it's own script to facilitate a class rebase*
/// </summary>
public class BoneStateSaver : MonoBehaviour
{
    /// <summary>
    /// internal struct for storing a ragdoll bone's state and orientation
    /// </summary>
    private struct CachedBone
    {
        public Transform boneTransform;
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale;

        public CachedBone(Transform transform)
        {
            this.boneTransform = transform;
            this.localPosition = transform.localPosition;
            this.localRotation = transform.localRotation;
            this.localScale = transform.localScale;
        }
    }

    /// <summary>
    /// check to see if this is full ragdoll
    /// </summary>
    [SerializeField]
    private RagdollManager manager;

    private List<CachedBone> bones;

    private void Start()
    {
        // bones starts empty here and is filled in OnCharacterBegun before OnCharacterUpdated
        // replays it.
        bones = new List<CachedBone>();
    }

    /// <summary>
    /// called when ik before computation
    /// clears the cached bone states
    /// </summary>
    public void OnCharacterBegun()
    {
        // Caching happens only for a full ragdoll; otherwise the bones are left to physics.
        if (manager.isFullRagdoll)
        {
            bones.Clear();
            foreach (Transform boneTransform in GetComponentsInChildren<Transform>())
            {
                bones.Add(new CachedBone(boneTransform));
            }
        }
    }

    /// <summary>
    /// reassigns ragdoll positions because ik position change got
    /// screwed up from physics afterwards
    /// </summary>
    public void OnCharacterUpdated()
    {
        if (manager.isFullRagdoll)
        {
            // Restores the local position, rotation and scale after physics so the pose from
            // before physics wins.
            foreach (CachedBone bone in this.bones)
            {
                bone.boneTransform.localPosition = bone.localPosition;
                bone.boneTransform.localRotation = bone.localRotation;
                bone.boneTransform.localScale = bone.localScale;
            }

            this.bones.Clear();
        }
    }
}
