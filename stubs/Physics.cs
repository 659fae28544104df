// Engine stand-in: plain physics (box colliders, rays, overlaps, triggers, bodies, a character
// controller) with no gravity and no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Center => transform.position;
        internal virtual Quaternion Rotation => transform.rotation;
        internal virtual Vector3 HalfSize => Vector3.zero;

        /// <summary>The world-space box around the collider.</summary>
        internal (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Quaternion q = Rotation;
                Vector3 h = HalfSize, r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
                var e = new Vector3(
                    Math.Abs(r.x) * h.x + Math.Abs(u.x) * h.y + Math.Abs(f.x) * h.z,
                    Math.Abs(r.y) * h.x + Math.Abs(u.y) * h.y + Math.Abs(f.y) * h.z,
                    Math.Abs(r.z) * h.x + Math.Abs(u.z) * h.y + Math.Abs(f.z) * h.z);
                return (Center - e, Center + e);
            }
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        /// <summary>Where a ray enters the box; a ray that starts inside it does not hit it.</summary>
        internal bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Quaternion inverse = Quaternion.Inverse(Rotation);
            Vector3 o = inverse * (origin - Center), d = inverse * dir, h = HalfSize;
            float near = 0f, far = float.MaxValue;
            int face = -1;
            distance = 0;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), hi = Axis(h, i);
                if (Math.Abs(di) < 1e-8f)
                {
                    if (Math.Abs(oi) > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    face = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            if (face < 0) return false;
            float sign = Axis(d, face) > 0 ? -1f : 1f;
            normal = Rotation * new Vector3(face == 0 ? sign : 0, face == 1 ? sign : 0, face == 2 ? sign : 0);
            distance = near;
            return true;
        }

        internal bool Touches(Vector3 point, float radius)
        {
            Vector3 local = Quaternion.Inverse(Rotation) * (point - Center), h = HalfSize;
            var closest = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return Vector3.Distance(local, closest) <= radius;
        }
    }

    /// <summary>A box of size around center, turned with its transform; scale is not modelled.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => transform.position + transform.rotation * center;
        internal override Vector3 HalfSize => size / 2f;
    }

    /// <summary>An upright capsule, taken plainly as the upright box around it.</summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Quaternion Rotation => Quaternion.identity;
        internal override Vector3 HalfSize => new Vector3(radius, height / 2f, radius);

        /// <summary>A downward part stops on the top of a solid collider below.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 start = transform.position;
            isGrounded = false;
            if (motion.y <= 0 && Physics.Cast(start, Vector3.down, height / 2f - motion.y + 0.01f,
                c => !c.isTrigger && c != this, out RaycastHit hit))
            {
                float gap = hit.distance - height / 2f;
                if (gap <= -motion.y + 0.01f)
                {
                    motion.y = -gap;
                    isGrounded = true;
                }
            }
            transform.position = start + motion;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            Physics.UpdateTriggers();
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>Radians per second.</summary>
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float mass = 1f;
        [NonSerialized] Vector3 force;

        /// <summary>
        /// Only Impulse changes velocity at once. Every other mode, Acceleration and VelocityChange
        /// included, is stored as a force and divided by mass over the next step. Unity ignores
        /// mass for those two and applies VelocityChange at once.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Impulse) velocity += force / mass;
            else this.force += force;
        }

        internal void Step(float dt)
        {
            Vector3 pending = force;
            force = Vector3.zero;
            if (isKinematic) return;
            velocity += pending / mass * dt;
            transform.position += velocity * dt;
            float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// Always the collider's transform in this stub. Unity gives the attached Rigidbody's
        /// transform when there is one.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        /// <summary>
        /// Uses every layer, while Unity's overload without a mask uses DefaultRaycastLayers, which
        /// leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, ~0);

        /// <summary>The nearest collider in the mask's layers, triggers included.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, maxDistance, c => ((1 << c.gameObject.layer) & layerMask) != 0, out hitInfo);

        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> filter, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            foreach (var c in Colliders().Where(filter))
                if (c.Intersect(origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance &&
                    (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
                }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => c.Touches(position, radius)).ToArray();

        /// <summary>One physics step: bodies move by their velocities, then triggers are checked.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
                body.Step(dt);
            UpdateTriggers();
        }

        static bool Moves(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null;

        static bool Overlap(Collider a, Collider b)
        {
            var (aMin, aMax) = a.Bounds;
            var (bMin, bMax) = b.Bounds;
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }

        /// <summary>Sends OnTriggerEnter to both objects of each trigger pair that has begun to overlap.</summary>
        internal static void UpdateTriggers()
        {
            var all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (Moves(a) || Moves(b)) && Overlap(a, b))
                        now.Add((a, b));
                }
            var entered = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            foreach (var (a, b) in entered)
            {
                foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(mb, "OnTriggerEnter", b);
                foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(mb, "OnTriggerEnter", a);
            }
        }
    }
}
