// Stand-in for the Unity engine: plain physics with box colliders, gravity, resting on the floor,
// ray casts and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box, scaled with its object.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal Vector3 min;
        internal Vector3 max;

        internal bool Active()
        {
            Rigidbody body = attachedRigidbody;
            if (!gameObject.live || !gameObject.activeInHierarchy || (body != null && !body.detectCollisions)) return false;
            Vector3 s = Vector3.Scale(transform.lossyScale, size);
            Quaternion r = transform.rotation;
            Vector3 extents = (Abs(r * Vector3.right) * Math.Abs(s.x) + Abs(r * Vector3.up) * Math.Abs(s.y) + Abs(r * Vector3.forward) * Math.Abs(s.z)) / 2;
            Vector3 c = transform.TransformPoint(center);
            min = c - extents;
            max = c + extents;
            return s.x != 0 && s.y != 0 && s.z != 0;
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        internal bool Overlaps(Collider other)
        {
            return min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y && min.z < other.max.z && other.min.z < max.z;
        }

        internal bool Contains(Vector3 p)
        {
            return min.x < p.x && p.x < max.x && min.y < p.y && p.y < max.y && min.z < p.z && p.z < max.z;
        }
    }

    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange,
        Acceleration
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Only VelocityChange has an effect in this stub. Force, Impulse and Acceleration are
            // ignored, unlike Unity, which applies all four modes.
            if (mode == ForceMode.VelocityChange) velocity += force;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// This gravity is fixed and read-only here. In Unity, Physics.gravity is a property that
        /// can be set.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            touching.Clear();
        }

        private static List<Collider> ActiveColliders()
        {
            return Engine.LiveObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Active()).ToList();
        }

        /// <summary>
        /// The nearest collider along the ray, triggers too, leaving out those that hold its origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (Collider c in ActiveColliders().Where(c => !c.Contains(ray.origin)))
            {
                float enter = 0, exit = maxDistance;
                if (Slab(ray.origin.x, ray.direction.x, c.min.x, c.max.x, ref enter, ref exit)
                    && Slab(ray.origin.y, ray.direction.y, c.min.y, c.max.y, ref enter, ref exit)
                    && Slab(ray.origin.z, ray.direction.z, c.min.z, c.max.z, ref enter, ref exit)
                    && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.GetPoint(enter), distance = enter, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0) return origin >= min && origin <= max;
            float a = (min - origin) / direction, b = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
            return enter <= exit;
        }

        /// <summary>
        /// Moves the bodies, sets them on top of the solid colliders that have no body, and sends
        /// the trigger messages.
        /// </summary>
        internal static void Step()
        {
            List<Rigidbody> bodies = Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.isKinematic).ToList();
            List<Collider> grounds = ActiveColliders().Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (Rigidbody body in bodies)
            {
                if (body.useGravity) body.velocity += gravity * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
                foreach (Collider own in body.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger && c.attachedRigidbody == body && c.Active()))
                {
                    foreach (Collider ground in grounds.Where(own.Overlaps))
                    {
                        body.transform.position += new Vector3(0, ground.max.y - own.min.y, 0);
                        own.Active();
                        if (body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    }
                }
            }

            List<Collider> colliders = ActiveColliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair with a trigger produces messages here, even when
                    // neither collider has a Rigidbody. Unity sends trigger messages only when at
                    // least one of the two has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)).ToList()) Tell(a, b, "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList()) Tell(a, b, "OnTriggerExit");
            touching = now;
        }

        private static void Tell(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour s in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(s, message, b);
            foreach (MonoBehaviour s in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(s, message, a);
        }
    }
}
