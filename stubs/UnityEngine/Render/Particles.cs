// Stand-in for UnityEngine.ParticleSystem and ParticleCollisionEvent (Unity engine): plain state, no particles are simulated.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        float colliderForce;

        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where a non-looping system
        /// stops playing once it has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public CollisionModule collision => new CollisionModule(this);

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
            public float colliderForce { get => ps.colliderForce; set => ps.colliderForce = value; }
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection, normal;
    }
}
