// Stand-in for UnityEngine's collider components (Collider, BoxCollider, SphereCollider, CapsuleCollider, CharacterController, WheelCollider) and Rigidbody: state plus world-space shapes for the queries; wheels drive their body (a plain wheel model).
using System;
using System.Linq;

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

    // Wheels take no part in the queries; their torque and steering drive their Rigidbody (below).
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

    // Moving it moves the transform. The only dynamics, each physics step, is a plain wheel model for
    // a non-kinematic body with WheelColliders (taken as a tonne on wheels of Unity's default 0.5 m
    // radius): their motor torque pushes it along its forward, their brake torque slows it to a stop,
    // a steered wheel turns it by speed * tan(angle) / wheelbase, and its velocity moves it.
    public partial class Rigidbody : Component
    {
        const float Mass = 1000f, WheelRadius = 0.5f;

        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 position) => transform.position = position;

        internal static void StepWheels()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in FindObjectsOfType<Rigidbody>())
            {
                var wheels = rb.GetComponentsInChildren<WheelCollider>();
                if (rb.isKinematic || wheels.Length == 0) continue;
                Transform t = rb.transform;
                float speed = Vector3.Dot(rb.velocity, t.forward) + wheels.Sum(w => w.motorTorque) / (WheelRadius * Mass) * dt;
                speed -= MathF.Sign(speed) * MathF.Min(MathF.Abs(speed), wheels.Sum(w => w.brakeTorque) / (WheelRadius * Mass) * dt);
                var steered = wheels.FirstOrDefault(w => w.steerAngle != 0f);
                var rolling = wheels.FirstOrDefault(w => w.steerAngle == 0f);
                if (steered != null && rolling != null)
                {
                    float wheelbase = Vector3.Dot(steered.transform.position - rolling.transform.position, t.forward);
                    t.Rotate(0f, speed * MathF.Tan(steered.steerAngle * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt, 0f);
                }
                rb.velocity = t.forward * speed;
                t.position += rb.velocity * dt;
            }
        }
    }
}
