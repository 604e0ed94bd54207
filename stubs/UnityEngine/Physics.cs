// Stand-in for the Unity engine (UnityEngine): plain 2D physics. Simulate moves bodies by their
// velocity and forces, then tells overlapping colliders (by their world bounds) about trigger and
// collision contacts; a body whose solid collider overlaps another object's solid collider is pushed
// out along the smaller overlap of their bounds and loses the velocity that goes into that surface.
// Raycast finds the nearest collider in the layer mask whose bounds the ray meets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 f) => force += f;

        internal void Integrate(float dt)
        {
            velocity += (force / mass + Physics2D.gravity * gravityScale) * dt;
            force = Vector2.zero;
            position += velocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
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

        public Bounds bounds
        {
            get
            {
                var points = LocalPoints().Select(p => (Vector2)transform.TransformPoint(p)).ToList();
                float minX = points.Min(p => p.x), maxX = points.Max(p => p.x), minY = points.Min(p => p.y), maxY = points.Max(p => p.y);
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2), new Vector3(maxX - minX, maxY - minY));
            }
        }

        internal abstract IEnumerable<Vector2> LocalPoints();

        internal static IEnumerable<Vector2> Box(Vector2 size) => new[]
        {
            new Vector2(-size.x / 2, -size.y / 2), new Vector2(size.x / 2, -size.y / 2),
            new Vector2(size.x / 2, size.y / 2), new Vector2(-size.x / 2, size.y / 2)
        };
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Collides and is hit by rays as the square around the circle, whereas Unity uses the
        /// circle itself.
        /// </summary>
        internal override IEnumerable<Vector2> LocalPoints() => Box(new Vector2(radius * 2, radius * 2));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override IEnumerable<Vector2> LocalPoints() => Box(size);
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Treated as a plain box of this size, without the rounded ends that Unity's capsule has.
        /// </summary>
        internal override IEnumerable<Vector2> LocalPoints() => Box(size);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        /// <summary>
        /// Only the box around these points takes part in contacts and raycasts, whereas Unity uses
        /// the polygon's own shape.
        /// </summary>
        internal override IEnumerable<Vector2> LocalPoints() => points.Length > 0 ? points : new[] { Vector2.zero };
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(Collider2D, Collider2D)> collisions = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

        public static void Simulate(float step)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(step);

            var colliders = Colliders();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    var bodyA = a.attachedRigidbody;
                    var bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB && bodyA != null) continue;
                    if (a.bounds.Intersects(b.bounds)) touching.Add((a, b));
                }
            }

            foreach (var pair in touching)
            {
                var (a, b) = pair;
                if (a.isTrigger || b.isTrigger)
                {
                    if (triggers.Add(pair))
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                    }
                }
                else
                {
                    if (collisions.Add(pair))
                    {
                        Tell(a, "OnCollisionEnter2D", Contact(a, b));
                        Tell(b, "OnCollisionEnter2D", Contact(b, a));
                    }
                    PushOut(a, b);
                    PushOut(b, a);
                }
            }

            foreach (var pair in triggers.Where(p => !touching.Contains(p)).ToList())
            {
                triggers.Remove(pair);
                var (a, b) = pair;
                if (a.gameObject == null || b.gameObject == null) continue;
                Tell(a, "OnTriggerExit2D", b);
                Tell(b, "OnTriggerExit2D", a);
            }
            // Pairs that stop touching are dropped without an OnCollisionExit2D message, and no
            // Stay messages are sent for triggers or collisions, whereas Unity sends all of these.
            collisions.RemoveWhere(p => !touching.Contains(p));
        }

        // The smaller overlap of the two bounds: a normal pointing from other to self, and its depth.
        static Vector2 Overlap(Bounds s, Bounds o, out float depth)
        {
            var d = s.center - o.center;
            float overlapX = s.extents.x + o.extents.x - Math.Abs(d.x);
            float overlapY = s.extents.y + o.extents.y - Math.Abs(d.y);
            depth = Math.Min(overlapX, overlapY);
            return overlapX < overlapY ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
        }

        // The collision as self sees it: the other collider, and a normal pointing from it to self.
        static Collision2D Contact(Collider2D self, Collider2D other)
        {
            var s = self.bounds;
            var normal = Overlap(s, other.bounds, out _);
            var point = (Vector2)s.center - normal * s.extents.y;
            return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
        }

        // Self's body leaves other's surface and keeps only the velocity that does not go into it.
        static void PushOut(Collider2D self, Collider2D other)
        {
            var body = self.attachedRigidbody;
            if (body == null || body == other.attachedRigidbody) return;
            var normal = Overlap(self.bounds, other.bounds, out float depth);
            if (depth <= 0) return;
            body.position += normal * depth;
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
        }

        // A contact message goes to the collider's object and, if its body sits on another object, to that one too.
        static void Tell(Collider2D self, string message, object arg)
        {
            Engine.SendToObject(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            var dir = direction.normalized;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, out var nearX, out var farX) ||
                    !Slab(origin.y, dir.y, b.min.y, b.max.y, out var nearY, out var farY)) continue;
                float near = Math.Max(Math.Max(nearX, nearY), 0), far = Math.Min(farX, farY);
                if (near > far || near > distance || near >= best.distance) continue;
                Vector2 normal = nearX > nearY ? new Vector2(-Mathf.Sign(dir.x), 0) : new Vector2(0, -Mathf.Sign(dir.y));
                best = new RaycastHit2D { collider = c, distance = near, point = origin + dir * near, normal = normal };
            }
            return best.collider == null ? default : best;
        }

        static bool Slab(float o, float d, float min, float max, out float near, out float far)
        {
            if (Math.Abs(d) < 1e-8f)
            {
                near = float.MinValue;
                far = float.MaxValue;
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Min(t1, t2);
            far = Math.Max(t1, t2);
            return true;
        }

        internal static void Reset()
        {
            triggers.Clear();
            collisions.Clear();
        }
    }
}
