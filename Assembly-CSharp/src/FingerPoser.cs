using System.Collections.Generic;
using UnityEngine;

// Poses a finger bone 
public class FingerPoser : MonoBehaviour {

    [SerializeField]
    private List<Transform> bones;
    [SerializeField]
    private int fingerIndex;

    // the target transform to use
    private Transform target;

    // Gettors and Setters
    public int FingerIndex {
        get {
            return fingerIndex;
        }
        set {
            fingerIndex = value;
        }
    }

    public string Target { get; set; }


    // Update is called once per frame
    void Update () {
        LerpToPose();
	}

    /// <summary>
    /// Adds a bone to poser to pose.
    /// </summary>
    /// <param name="bone"></param>
    public void AddBone(Transform bone) {
        // Creates the list when none was serialized.
        if (bones == null) {
            bones = new List<Transform>();
        }

        bones.Add(bone);
    }

    // lerp to the provided target
    private void LerpToPose() {
        // if debug pose is null, return (no pose to move to)
        if (Target == null)
            return;

        // Go though the list of bones and set their rotation to the corrisponding bone index
        Transform[] corrisponding = target.GetComponentsInChildren<Transform>();

        // For each bone, perform a lerp from the current rotatation to the target
        for (int i = 0; i < bones.Count; i++) {
            // GetComponentsInChildren includes target itself at index 0, so bones[0] follows
            // target's own rotation. target must have at least bones.Count transforms.
            if (bones[i].localRotation != corrisponding[i].localRotation) {
                // The rate is fixed at 10, so at 60 fps each bone closes a sixth of its gap per
                // frame.
                bones[i].localRotation = Quaternion.Lerp(bones[i].localRotation, corrisponding[i].localRotation, 10 * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// fingerIndex picks which child of the pose root is used. It must be below pose.childCount, or
    /// GetChild throws.
    /// </summary>
    public void SetNewTarget(Transform pose)
    {
        // Set the current target to the parent pose image object children index
        target = pose.GetChild(fingerIndex);
    }
}
