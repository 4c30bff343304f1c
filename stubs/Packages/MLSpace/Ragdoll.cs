// Stand-in for MLSpace "Ragdoll and Transitions" (ragdoll package): RagdollManager(Hum) and BodyColliderScript as the scripts call them; no ragdoll is simulated, so OnTimeEnd/OnBlendEnd are not raised.
using System;
using UnityEngine;

namespace MLSpace
{
    public class RagdollManager : MonoBehaviour
    {
        public Transform[] RagdollBones = new Transform[0];
        public bool isFullRagdoll;

        // The asset types these as the project's MLSpace.VoidFunc; Action keeps this assembly free of the game's.
        public Action OnTimeEnd;
        public Action OnBlendEnd;

        public void startRagdoll(int[] hitParts = null, Vector3 hitForce = default) => isFullRagdoll = true;

        public void startHitReaction(int[] hitParts, Vector3 hitForce) { }

        public void blendToMecanim() => isFullRagdoll = false;
    }

    public class RagdollManagerHum : RagdollManager
    {
    }

    public class BodyColliderScript : MonoBehaviour
    {
        public int index;
    }
}
