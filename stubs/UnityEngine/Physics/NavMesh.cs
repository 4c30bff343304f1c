// Stand-in for UnityEngine.AI (Unity engine): NavMeshAgent moves straight towards its destination at its speed each frame; NavMesh.SamplePosition finds the given point; NavMeshObstacle keeps its state.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.AI
{
    public partial struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public partial struct OffMeshLinkData
    {
        public Vector3 endPos { get; set; }
    }

    public static partial class NavMesh
    {
        /// <summary>
        /// Unity snaps to the nearest NavMesh point within maxDistance and can return false; this
        /// stub always succeeds at sourcePosition and ignores maxDistance and areaMask.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public partial class NavMeshObstacle : Behaviour { }

    public partial class NavMeshAgent : Behaviour
    {
        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        [field: NonSerialized] public Vector3 velocity { get; set; }
        /// <summary>
        /// Always false in this stub; Unity reports true while the agent is crossing an off-mesh
        /// link.
        /// </summary>
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;
        public Vector3 destination { get => hasPath ? target : transform.position; set { target = value; hasPath = true; } }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        void Tick(float dt)
        {
            Vector3 pos = transform.position, to = target - pos;
            if (!hasPath || dt <= 0f || to.magnitude <= MathF.Max(stoppingDistance, 1e-4f))
            {
                velocity = Vector3.zero;
                return;
            }
            transform.position = Vector3.MoveTowards(pos, target, speed * dt);
            velocity = (transform.position - pos) / dt;
            var flat = new Vector3(to.x, 0f, to.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }

        static NavMeshAgent() => Host.AfterUpdate += dt =>
        {
            foreach (var a in FindObjectsOfType<NavMeshAgent>()) if (a.enabled) a.Tick(dt);
        };
    }
}
