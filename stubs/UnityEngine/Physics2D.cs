// Stand-in for Unity's 2D physics, plain: a Rigidbody2D moves its transform from its velocity each
// fixed step (forces, torque, drag, no gravity); BoxCollider2D boxes are axis-aligned; boxes that
// newly overlap, one of them on a Rigidbody2D, get OnTriggerEnter2D (either is a trigger) or
// OnCollisionEnter2D (neither is). There is no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float drag, angularDrag = 0.05f;
        public Vector2 velocity;
        /// <summary>Degrees per second.</summary>
        public float angularVelocity;
        Vector2 force;
        float torque;

        /// <summary>
        /// Force acts as if the mass were 1, because this stub has no mass, while Unity divides
        /// force by the body's mass.
        /// </summary>
        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        internal void Simulate(float dt)
        {
            velocity = (velocity + force * dt) * (1 / (1 + drag * dt));
            angularVelocity = (angularVelocity + torque * Mathf.Rad2Deg * dt) * (1 / (1 + angularDrag * dt));
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + angularVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                // The box is always centred on the transform's position; Unity's BoxCollider2D
                // also has an offset, which this stub lacks.
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)));
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt)
        {
            foreach (var body in Host.components.OfType<Rigidbody2D>().Where(Host.Live).ToArray()) body.Simulate(dt);
            var colliders = Host.components.OfType<Collider2D>().Where(Host.Live).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra is null && rb is null) || ReferenceEquals(ra, rb) || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || !Host.Live(a) || !Host.Live(b)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        if (Host.Live(b)) b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                        if (Host.Live(b)) b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            touching = now;
        }
    }
}
