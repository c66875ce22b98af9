/*
 * Stand-in for the Unity engine's physics, not the engine: colliders are boxes along the world
 * axes around their transform; bodies fall, move by their velocity and rest on top of colliders
 * that have no Rigidbody. There is no other collision response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal abstract Vector3 extents { get; }
        /// <summary>
        /// Only the position places the box here, while Unity's box colliders also follow the
        /// transform's rotation and scale.
        /// </summary>
        internal Vector3 min => transform.position - extents;
        internal Vector3 max => transform.position + extents;

        internal bool Overlaps(Collider other)
        {
            Vector3 a = min, b = max, lo = other.min, hi = other.max;
            return a.x < hi.x && b.x > lo.x && a.y < hi.y && b.y > lo.y && a.z < hi.z && b.z > lo.z;
        }

        internal float DistanceTo(Vector3 p)
        {
            Vector3 a = min, b = max;
            return Vector3.Distance(p, new Vector3(Math.Clamp(p.x, a.x, b.x), Math.Clamp(p.y, a.y, b.y), Math.Clamp(p.z, a.z, b.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 extents => size * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;

        /// <summary>
        /// This stub treats the capsule as a box of radius by half height by radius, where Unity's
        /// capsule has rounded ends.
        /// </summary>
        internal override Vector3 extents => new Vector3(radius, height / 2f, radius);
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;

        // Force and Acceleration act over one step, Impulse and VelocityChange at once; Force and
        // Impulse are divided by the mass.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                force = force / mass;
            }
            velocity = velocity + (mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            if (away.magnitude <= explosionRadius)
            {
                AddForce(away.normalized * explosionForce * (1f - away.magnitude / explosionRadius));
            }
        }

        /// <summary>
        /// Moves the transform at once; Unity moves the body during the next physics step instead.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Always the collider's transform here, while Unity gives the transform of the hit
        /// Rigidbody when the collider has one.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders() => SceneManager.Live<Collider>().ToList();

        // The nearest collider that the ray meets within maxDistance; one it starts inside is
        // skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            // Every collider is tested, while Unity's overload without a mask skips the Ignore
            // Raycast layer.
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders())
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float lo = (c.min[i] - origin[i]) / d[i], hi = (c.max[i] - origin[i]) / d[i];
                    if (d[i] == 0f)
                    {
                        lo = origin[i] >= c.min[i] && origin[i] <= c.max[i] ? float.NegativeInfinity : float.PositiveInfinity;
                        hi = float.PositiveInfinity;
                    }
                    if (Math.Min(lo, hi) > near)
                    {
                        near = Math.Min(lo, hi);
                        axis = i;
                    }
                    far = Math.Min(far, Math.Max(lo, hi));
                }
                if (near <= far && near >= 0f && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    Vector3 normal = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
                    hitInfo = new RaycastHit { point = origin + d * near, normal = d[axis] > 0f ? -normal : normal, distance = near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c => c.DistanceTo(position) <= radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => Colliders().Any(c => (1 << c.gameObject.layer & layerMask) != 0 && c.DistanceTo(position) <= radius);

        internal static void Step()
        {
            List<Collider> statics = Colliders().Where(c => c.GetComponent<Rigidbody>() == null).ToList();
            foreach (Rigidbody body in SceneManager.Live<Rigidbody>().Where(b => !b.isKinematic).ToList())
            {
                if (body.useGravity)
                {
                    body.velocity = body.velocity + Vector3.up * -9.81f * Time.deltaTime;
                }
                Vector3 before = body.transform.position;
                body.transform.position = before + body.velocity * Time.deltaTime;
                Collider own = body.GetComponent<Collider>();
                foreach (Collider c in statics.Where(c => own != null && before.y >= c.max.y && own.Overlaps(c)))
                {
                    Vector3 p = body.transform.position;
                    body.transform.position = new Vector3(p.x, c.max.y + own.extents.y, p.z);
                    body.velocity = Vector3.zero;
                }
            }
            foreach (ParticleSystem system in SceneManager.Live<ParticleSystem>().ToList())
            {
                system.Emit();
            }
        }
    }
}
