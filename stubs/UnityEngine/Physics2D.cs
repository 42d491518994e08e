// Stand-in for the Unity engine: plain 2D physics (gravity, forces, boxes pushed out of static
// boxes, collision and trigger messages) and a particle burst that hits the colliders in its reach.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        public void AddForce(Vector2 force)
        {
            // Unlike Unity, which divides the force by the body's mass, this stub ignores mass and
            // adds the force times the fixed 1/60 step straight to the velocity.
            velocity = velocity + force * Physics2D.StepTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 HalfSize
        {
            get { return new Vector2(0, 0); }
        }

        internal Rigidbody2D AttachedBody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>
        /// How far the two boxes overlap on each axis; negative where they are apart.
        /// </summary>
        internal Vector2 Overlap(Collider2D other)
        {
            Vector2 a = transform.position, b = other.transform.position;
            Vector2 ha = HalfSize, hb = other.HalfSize;
            return new Vector2(ha.x + hb.x - Mathf.Abs(a.x - b.x), ha.y + hb.y - Mathf.Abs(a.y - b.y));
        }

        internal float Distance(Vector2 point)
        {
            Vector2 center = transform.position;
            var dx = Math.Max(0, Mathf.Abs(point.x - center.x) - HalfSize.x);
            var dy = Math.Max(0, Mathf.Abs(point.y - center.y) - HalfSize.y);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfSize
        {
            get
            {
                var scale = transform.lossyScale;
                return new Vector2(size.x * Mathf.Abs(scale.x) / 2, size.y * Mathf.Abs(scale.y) / 2);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    internal static class Physics2D
    {
        internal const float StepTime = 1f / 60;
        private const float Gravity = -9.81f;
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Colliders()
        {
            return Host.SceneComponents().OfType<Collider2D>().Where(c => c.enabled).ToList();
        }

        internal static Collider2D ColliderAt(Vector2 point)
        {
            return Colliders().FirstOrDefault(c => c.Distance(point) == 0);
        }

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = colliders.ToDictionary(c => c, c => c.AttachedBody);
            // Only colliders with no Rigidbody2D up their parent chain act as obstacles here, so
            // two moving bodies never push each other apart as they do in Unity.
            var statics = colliders.Where(c => !c.isTrigger && bodies[c] == null).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var body in Host.SceneComponents().OfType<Rigidbody2D>().Where(b => !b.isKinematic).ToList())
            {
                body.velocity.y += Gravity * dt;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                foreach (var solid in body.GetComponents<Collider2D>().Where(c => !c.isTrigger && c.enabled))
                {
                    foreach (var other in statics)
                    {
                        PushOut(body, solid, other);
                        var overlap = solid.Overlap(other);
                        if (overlap.x > -0.001f && overlap.y > -0.001f) touching.Add((solid, other));
                    }
                }
            }
            foreach (var (a, b) in touching.Where(pair => !contacts.Contains(pair)).ToList())
            {
                Host.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                Host.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
            }
            // Only OnCollisionEnter2D is ever sent; a pair that stops touching is dropped without
            // a message, whereas Unity also sends OnCollisionExit2D.
            contacts = touching;

            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || bodies[a] == bodies[b]) continue;
                    var overlap = a.Overlap(b);
                    if (overlap.x > 0 && overlap.y > 0) overlapping.Add((a, b));
                }
            }
            foreach (var (a, b) in overlapping.Where(pair => !triggers.Contains(pair)).ToList()) Exchange("OnTriggerEnter2D", a, b);
            foreach (var (a, b) in triggers.Where(pair => !overlapping.Contains(pair)).ToList()) Exchange("OnTriggerExit2D", a, b);
            triggers = overlapping;
        }

        private static void Exchange(string message, Collider2D a, Collider2D b)
        {
            if (a) Host.SendToObject(a.gameObject, message, b);
            if (b) Host.SendToObject(b.gameObject, message, a);
        }

        /// <summary>
        /// Moves the body out of the static box along the shallower axis, where its speed is lost.
        /// </summary>
        private static void PushOut(Rigidbody2D body, Collider2D solid, Collider2D other)
        {
            var overlap = solid.Overlap(other);
            if (overlap.x <= 0 || overlap.y <= 0) return;
            var position = body.transform.position;
            if (overlap.x < overlap.y)
            {
                position.x += position.x < other.transform.position.x ? -overlap.x : overlap.x;
                body.velocity.x = 0;
            }
            else
            {
                position.y += position.y < other.transform.position.y ? -overlap.y : overlap.y;
                body.velocity.y = 0;
            }
            body.transform.position = position;
        }

        internal static List<Collider2D> SolidWithin(Vector2 point, float reach)
        {
            return Colliders().Where(c => !c.isTrigger && c.Distance(point) <= reach).ToList();
        }
    }

    /// <summary>
    /// Bursts once on its first frame: each solid collider within reach is hit once.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float reach = 1;
        private bool burst;
        private int hits;

        internal void Burst()
        {
            if (burst) return;
            burst = true;
            var hit = Physics2D.SolidWithin(transform.position, reach);
            hits = hit.Count;
            foreach (var collider in hit)
            {
                if (collider) Host.SendToObject(collider.gameObject, "OnParticleCollision", gameObject);
            }
        }

        public int GetSafeCollisionEventSize()
        {
            return hits;
        }
    }

    /// <summary>
    /// Empty in this stub, while Unity's struct carries the intersection point, normal, velocity
    /// and hit collider.
    /// </summary>
    public struct ParticleCollisionEvent
    {
    }
}
