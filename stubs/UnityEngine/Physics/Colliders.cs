// Stand-in for UnityEngine's collider components (Collider, BoxCollider, SphereCollider, CapsuleCollider, CharacterController, WheelCollider) and Rigidbody: state plus world-space shapes for the queries.
using System;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        static Collider() => Physics.Init();

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The collider's shape in world space; false for colliders the queries do not see.
        internal virtual bool GetShape(out Shape s) { s = default; return false; }

        // A capsule along the local y axis, scaled as Unity scales it.
        internal bool Capsule(Vector3 center, float radius, float height, out Shape s)
        {
            Vector3 ls = transform.lossyScale;
            float along = MathF.Abs(ls.y), across = MathF.Max(MathF.Abs(ls.x), MathF.Abs(ls.z));
            float r = radius * across, half = MathF.Max(0f, height * along * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * Vector3.up * half;
            s = Shape.Capsule(c - d, c + d, r);
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetShape(out Shape s)
        {
            Vector3 ls = transform.lossyScale, h = Vector3.Scale(size, ls) * 0.5f;
            s = Shape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(MathF.Abs(h.x), MathF.Abs(h.y), MathF.Abs(h.z)));
            return true;
        }
    }

    public partial class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override bool GetShape(out Shape s) => Capsule(Vector3.zero, radius, 0f, out s);
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override bool GetShape(out Shape s) => Capsule(center, radius, height, out s);
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    // Moves by the motion as asked; a downward motion stops on the first solid collider below.
    // What it touches after the move is reported to its scripts (OnControllerColliderHit).
    public partial class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }

        // Unity's default radius (0.5) and height (2); the scripts set neither.
        internal override bool GetShape(out Shape s) => Capsule(center, 0.5f, 2f, out s);

        public CollisionFlags Move(Vector3 motion)
        {
            isGrounded = false;
            if (motion.y < 0f && GetShape(out var s))
            {
                Vector3 low = s.a.y < s.b.y ? s.a : s.b;
                if (Physics.Cast(low, Vector3.down, out var hit, s.r - motion.y, ~0, QueryTriggerInteraction.Ignore, gameObject))
                {
                    float drop = MathF.Max(0f, hit.distance - s.r);
                    if (-motion.y >= drop) { motion.y = -drop; isGrounded = true; }
                }
            }
            transform.position += motion;
            if (motion != Vector3.zero && GetShape(out var moved))
                foreach (var c in Physics.Overlap(moved, ~0, QueryTriggerInteraction.Ignore))
                    if (c.gameObject != gameObject)
                        gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = motion.normalized }, SendMessageOptions.DontRequireReceiver);
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    // Wheels take no part in the queries; they keep what the scripts set.
    public partial class WheelCollider : Collider
    {
        public float steerAngle { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public partial class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // No dynamics: the body keeps its state; moving it moves the transform.
    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 position) => transform.position = position;
    }
}
