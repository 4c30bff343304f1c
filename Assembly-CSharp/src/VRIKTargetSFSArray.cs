/*
 * Packs tracked VR body targets into a SmartFoxServer SFSArray for network transfer. Each target
 * adds two nested entries, its world position and then its world rotation as Euler angles. The
 * order is fixed: head, right hand, left hand, then right foot and left foot in the five-target
 * form. A receiver must read ten or six entries in that same order, depending on the constructor
 * used. GetArray hands back the entries inside a plain SFSArray.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class VRIKTargetSFSArray : SFSArray
{
    private SFSVector3 HeadPosition;
    private SFSVector3 RightHandPosition;
    private SFSVector3 RightFootPosition;
    private SFSVector3 LeftHandPosition;
    private SFSVector3 LeftFootPosition;

    private SFSVector3 HeadRotation;
    private SFSVector3 RightHandRotation;
    private SFSVector3 RightFootRotation;
    private SFSVector3 LeftHandRotation;
    private SFSVector3 LeftFootRotation;

    /// <summary>
    /// The parameters put both hands before both feet, which matches the order entries are added,
    /// not the order of the fields.
    /// </summary>
    public VRIKTargetSFSArray(Transform head, Transform rightHand, Transform leftHand, Transform rightFoot, Transform leftFoot)
    {
        HeadPosition = new SFSVector3(head.position);
        RightHandPosition = new SFSVector3(rightHand.position);
        RightFootPosition = new SFSVector3(rightFoot.position);
        LeftHandPosition = new SFSVector3(leftHand.position);
        LeftFootPosition = new SFSVector3(leftFoot.position);

        // eulerAngles are derived from the quaternion in degrees from 0 to 360 per axis, so they
        // can differ from the angles originally set on the transform.
        HeadRotation = new SFSVector3(head.rotation.eulerAngles);
        RightHandRotation = new SFSVector3(rightHand.rotation.eulerAngles);
        RightFootRotation = new SFSVector3(rightFoot.rotation.eulerAngles);
        LeftHandRotation = new SFSVector3(leftHand.rotation.eulerAngles);
        LeftFootRotation = new SFSVector3(leftFoot.rotation.eulerAngles);

        this.AddSFSArray(HeadPosition);
        this.AddSFSArray(HeadRotation);
        this.AddSFSArray(RightHandPosition);
        this.AddSFSArray(RightHandRotation);
        this.AddSFSArray(LeftHandPosition);
        this.AddSFSArray(LeftHandRotation);
        this.AddSFSArray(RightFootPosition);
        this.AddSFSArray(RightFootRotation);
        this.AddSFSArray(LeftFootPosition);
        this.AddSFSArray(LeftFootRotation);
    }

    /// <summary>
    /// The three-target form gives six entries: head at 0–1, right hand at 2–3 and left hand at
    /// 4–5.
    /// </summary>
    public VRIKTargetSFSArray(Transform head, Transform rightHand, Transform leftHand)
    {
        HeadPosition = new SFSVector3(head.position);
        RightHandPosition = new SFSVector3(rightHand.position);
        LeftHandPosition = new SFSVector3(leftHand.position);

        HeadRotation = new SFSVector3(head.rotation.eulerAngles);
        RightHandRotation = new SFSVector3(rightHand.rotation.eulerAngles);
        LeftHandRotation = new SFSVector3(leftHand.rotation.eulerAngles);

        this.AddSFSArray(HeadPosition);
        this.AddSFSArray(HeadRotation);
        this.AddSFSArray(RightHandPosition);
        this.AddSFSArray(RightHandRotation);
        this.AddSFSArray(LeftHandPosition);
        this.AddSFSArray(LeftHandRotation);
    }

    /// <summary>
    /// Adds each entry, in order, to a new SFSArray, so the result is of the base type and not this
    /// subclass. The foreach casts every entry to SFSArray.
    /// </summary>
    public SFSArray GetArray()
    {
        SFSArray returnArray = new SFSArray();
        foreach (SFSArray entryArray in this)
        {
            returnArray.AddSFSArray(entryArray);
        }
        return returnArray;
    }
}
