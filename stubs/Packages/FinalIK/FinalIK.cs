// Stand-in for RootMotion.FinalIK (Final IK package): VRIK, AimIK and FingerRig with the solver settings the scripts set; no IK is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class VRIK : MonoBehaviour
    {
        public IKSolverVR solver = new IKSolverVR();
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
