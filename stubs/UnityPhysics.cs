// Stand-in for the game engine's physics and particles (UnityEngine). Every collider is a sphere
// of the radius that the scene gives it; bodies move by their velocity with no response on
// contact; touching pairs get trigger or collision messages; a playing particle system casts its
// particles straight ahead.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step moves non-kinematic bodies by gravity and velocity. It then finds
    /// overlapping sphere pairs in which at least one side has a rigidbody and the two sides are
    /// not on the same body, and sends trigger or collision messages through Engine.SendAll.
    /// Raycast, Linecast and particle hits share one nearest-sphere cast.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public RigidbodyInterpolation interpolation;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Force and Impulse ignore mass here, as for a body of mass 1, where Unity divides
            // them by the rigidbody's mass.
            velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Physics.step;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            float falloff = 1 - Vector3.Distance(transform.position, explosionPosition) / explosionRadius;
            if (falloff > 0) AddForce((transform.position - explosionPosition + new Vector3(0, upwardsModifier, 0)).normalized * explosionForce * falloff);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The sphere that stands for the collider's shape.</summary>
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public int direction = 1;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        internal GameObject gameObject;
    }

    public static class Physics
    {
        internal const float step = 0.02f;
        static Dictionary<(int, int), (Collider a, Collider b)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Cast(origin, direction, maxDistance, layerMask, true, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
            => Cast(start, end - start, Vector3.Distance(start, end), layerMask, true, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius)
            => Colliders().Where(c => Vector3.Distance(c.transform.position, position) < radius + c.radius).ToArray();

        static Collider[] Colliders() => Engine.All<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>The nearest sphere on the mask's layers that the ray enters from outside.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool triggers, out RaycastHit hitInfo, Collider[] colliders = null)
        {
            var d = direction.normalized;
            float best = maxDistance;
            GameObject found = null;
            foreach (var c in colliders ?? Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0 || c.isTrigger && !triggers) continue;
                var oc = origin - c.transform.position;
                float b = Vector3.Dot(oc, d), inside = Vector3.Dot(oc, oc) - c.radius * c.radius, disc = b * b - inside;
                if (inside <= 0 || disc < 0) continue;
                float t = -b - (float)System.Math.Sqrt(disc);
                if (t < 0 || t > best) continue;
                best = t;
                found = c.gameObject;
            }
            hitInfo = new RaycastHit { point = origin + d * best, gameObject = found };
            return found != null;
        }

        /// <summary>One physics step: bodies move, touching pairs get their messages, particles fly.</summary>
        internal static void Step()
        {
            foreach (var rb in Engine.All<Rigidbody>())
                if (!rb.isKinematic)
                {
                    if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f * step, 0);
                    rb.transform.position += rb.velocity * step;
                }
            var cols = Colliders();
            var bodies = cols.Select(c => c.GetComponentInParent<Rigidbody>()).ToArray();
            var now = new Dictionary<(int, int), (Collider a, Collider b)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (bodies[i] is null && bodies[j] is null || bodies[i] == bodies[j] || a.gameObject == b.gameObject) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = (a, b);
                }
            foreach (var (key, (a, b)) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger, stay = touching.ContainsKey(key);
                if (trigger) Both(a, b, stay ? "OnTriggerStay" : "OnTriggerEnter", b, a);
                else if (!stay)
                {
                    var point = Vector3.Lerp(a.transform.position, b.transform.position, a.radius / (a.radius + b.radius));
                    var contacts = new[] { new ContactPoint { point = point } };
                    // Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay and
                    // OnCollisionExit.
                    Both(a, b, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = contacts }, new Collision { gameObject = a.gameObject, contacts = contacts });
                }
            }
            foreach (var (key, (a, b)) in touching)
                if (!now.ContainsKey(key) && (a.isTrigger || b.isTrigger) && cols.Contains(a) && cols.Contains(b))
                    Both(a, b, "OnTriggerExit", b, a);
            touching = now;
            foreach (var ps in Engine.All<ParticleSystem>())
            {
                ps.hit = default;
                if (ps.isPlaying && Cast(ps.transform.position, ps.transform.forward, 100, ~4, false, out ps.hit, cols))
                    Engine.SendAll(ps.gameObject, "OnParticleCollision", ps.hit.gameObject);
            }
        }

        static void Both(Collider a, Collider b, string message, object toA, object toB)
        {
            Engine.SendAll(a.gameObject, message, toA);
            Engine.SendAll(b.gameObject, message, toB);
        }
    }

    /// <summary>While playing, its particles fly straight ahead each step, up to 100 away.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake;
        internal RaycastHit hit;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct EmissionModule { }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            if (ps.hit.gameObject == go) collisionEvents.Add(new ParticleCollisionEvent { intersection = ps.hit.point });
            return collisionEvents.Count;
        }
    }
}
