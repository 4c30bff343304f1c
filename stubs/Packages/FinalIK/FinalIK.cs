// Stand-in for RootMotion.FinalIK (Final IK package): VRIK, AimIK and FingerRig with the solver settings the scripts set; the only solving is VRIK putting the hands on their arm targets.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class VRIK : MonoBehaviour
    {
        public IKSolverVR solver = new IKSolverVR();
        public References references = new References();

        [Serializable] public class References { public Transform leftHand; public Transform rightHand; }

        private void LateUpdate()
        {
            // Each hand takes its target's position and rotation outright, with no bending of the
            // arm and no weights, unlike Final IK's VRIK, which solves the arms toward their
            // targets.
            Place(references.leftHand, solver.leftArm.target);
            Place(references.rightHand, solver.rightArm.target);
        }

        private static void Place(Transform hand, Transform target)
        {
            if (hand == null || target == null) return;
            hand.position = target.position;
            hand.rotation = target.rotation;
        }
    }

    [Serializable]
    public class IKSolverVR
    {
        public Spine spine = new Spine();
        public Arm leftArm = new Arm();
        public Arm rightArm = new Arm();
        public Leg leftLeg = new Leg();
        public Leg rightLeg = new Leg();
        public Locomotion locomotion = new Locomotion();

        [Serializable] public class Spine { public Transform headTarget; }
        [Serializable] public class Arm { public Transform target; }
        [Serializable] public class Leg { public Transform target; public float positionWeight; public float rotationWeight; }
        [Serializable] public class Locomotion { public float weight = 1f; }
    }

    public class AimIK : MonoBehaviour
    {
    }

    public class FingerRig : MonoBehaviour
    {
        public Finger[] fingers = new Finger[0];
    }

    [Serializable]
    public class Finger
    {
        public float weight = 1f;
    }
}
