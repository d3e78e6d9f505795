// Stand-in for Unity's engine (UnityEngine): plain 2D physics. Bodies move by their velocity each
// step; overlapping colliders get enter messages. No solver, no gravity, no push-out.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 _force, ForceMode2D _mode = ForceMode2D.Force)
        {
            if (_mode == ForceMode2D.Impulse) velocity += _force / mass;
            else force += _force;
        }
        public void AddTorque(float _torque, ForceMode2D _mode = ForceMode2D.Force)
        {
            // Divides by mass, whereas Unity divides an impulse torque by the body's rotational
            // inertia. Step never turns the transform, so angularVelocity has no visible effect.
            if (_mode == ForceMode2D.Impulse) angularVelocity += _torque / mass;
            else torque += _torque;
        }
        internal void Step(float _dt)
        {
            velocity += force / mass * _dt;
            angularVelocity += torque / mass * _dt;
            force = Vector2.zero;
            torque = 0f;
            transform.position += (Vector3)(velocity * _dt);
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f, bounciness;
        public PhysicsMaterial2D(string _name = "") { name = _name; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Ignores the transform's scale and rotation, whereas Unity's box bounds grow with
        /// lossyScale.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D _other) { collider = _other; rigidbody = _other.attachedRigidbody; }
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string _name) => System.Array.IndexOf(builtIn, _name);
    }

    static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float _dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Step(_dt);
            var colliders = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.enabled || !b.enabled || !overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || a.pendingDestroy || b.pendingDestroy) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
                        Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
                    }
                }
            // Pairs that stop overlapping just drop out of the set; unlike Unity, no exit or stay
            // message is ever sent.
            touching = now;
        }

        static bool overlap(Bounds _a, Bounds _b) =>
            _a.min.x < _b.max.x && _b.min.x < _a.max.x && _a.min.y < _b.max.y && _b.min.y < _a.max.y;
    }
}
