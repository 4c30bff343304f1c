using UnityEngine;
using System.Collections.Generic;

public class HandPoseDB : MonoBehaviour
{
    [SerializeField]
    private List<Pose> handPoses;

    private Dictionary<string, Transform> poseLibrary;

    private void Start()
    {
        FillDictionary();
    }

    public void FillDictionary()
    {
        // Rebuilding replaces the whole dictionary, so poses added with AddToPoseList become
        // visible only after FillDictionary is called again.
        poseLibrary = new Dictionary<string, Transform>();

        if (handPoses != null)
        {
            foreach (Pose p in handPoses)
            {
                // Dictionary.Add throws on a duplicate pose name, which stops the fill partway
                // through.
                poseLibrary.Add(p.Name, p.Root);
            }
        }
    }

    public void AddToPoseList(Pose pose)
    {
        if (handPoses == null)
        {
            handPoses = new List<Pose>();
        }

        handPoses.Add(pose);
    }

    /// <summary>
    /// gets a specific pose to send to the ik system
    /// */!* need to make sure the poses loaded from init-asset-bundle (media lib) are accurate
    /// as a missing pose will cause client error *!*/
    /// </summary>
    public Transform GetPose(string key)
    {
        if (poseLibrary.ContainsKey(key))
        {
            return poseLibrary[key];
        }

        // A missing key gives null instead of throwing, so callers get a null pose target.
        return null;
    }
}
