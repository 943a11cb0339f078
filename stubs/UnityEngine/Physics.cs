// Stand-in for the Unity engine's physics, kept plain: bodies fall with gravity and move with their
// velocity, stop against static axis-aligned boxes (reporting OnCollisionEnter), and friction
// brings a resting body to a stop. Bodies do not collide with each other; torque turns nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static void Step(float dt)
        {
            var boxes = Engine.objects.Where(o => o.GetComponent<Rigidbody>() == null)
                .SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled).ToList();
            foreach (var go in Engine.objects.ToList())
            {
                var body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic || body.sleeping || go.destroyed) continue;
                body.Move(dt, boxes);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        internal bool sleeping;
        Vector3 force;
        [NonSerialized] HashSet<BoxCollider> contacts = new HashSet<BoxCollider>();

        public void Sleep() { sleeping = true; velocity = Vector3.zero; force = Vector3.zero; }
        public void WakeUp() { sleeping = false; }

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            WakeUp();
            // A kinematic body still takes forces and impulses here, and they stay until
            // isKinematic is cleared; Unity ignores forces added to kinematic bodies.
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }

        public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z));
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => WakeUp();

        internal void Move(float dt, List<BoxCollider> boxes)
        {
            velocity += force * dt;
            force = Vector3.zero;
            if (useGravity) velocity += Physics.gravity * dt;
            Transform t = transform;
            Vector3 pos = t.position + velocity * dt;
            Vector3 half = GetComponent<BoxCollider>()?.HalfSize ?? Vector3.zero;
            var touching = new HashSet<BoxCollider>();
            foreach (var box in boxes)
            {
                Vector3 centre = box.Centre, bh = box.HalfSize;
                int axis = -1;
                float least = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float overlap = half[i] + bh[i] - Math.Abs(pos[i] - centre[i]);
                    if (overlap < -0.001f) { axis = -2; break; }
                    if (overlap < least) { least = overlap; axis = i; }
                }
                if (axis < 0) continue;
                touching.Add(box);
                float side = pos[axis] < centre[axis] ? -1f : 1f;
                if (least > 0) pos[axis] += side * least;
                if (velocity[axis] * side < 0) velocity[axis] = 0;
                if (Physics.gravity[axis] * side < 0) Friction(axis);
            }
            t.position = pos;
            // Only this body's behaviours get OnCollisionEnter here, once for each box newly
            // touched; Unity also sends it to the scripts on the other object.
            foreach (var box in touching)
                if (!contacts.Contains(box))
                    foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Call(mb, "OnCollisionEnter", new Collision { gameObject = box.gameObject });
            contacts = touching;
        }

        void Friction(int normalAxis)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == normalAxis) continue;
                // Unity takes friction from the colliders' physic materials; here each resting
                // step keeps a fixed 85% of the sideways speed and zeroes it below 0.05.
                velocity[i] *= 0.85f;
                if (Math.Abs(velocity[i]) < 0.05f) velocity[i] = 0;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Vector3 Centre => transform.TransformPoint(center);
        internal Vector3 HalfSize
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }
}
