// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies moved by forces each fixed step, colliders for point queries; no collision detection.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;

        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        // One fixed step: a = (constant force + added forces) / mass, then Box2D's linear damping.
        internal void Step(float dt)
        {
            Vector2 total = force;
            force = Vector2.zero;
            ConstantForce2D constant = GetComponent<ConstantForce2D>();
            if (constant != null && constant.enabled) total += constant.force;
            // No gravity is added here, whereas a Unity body falls under Physics2D.gravity times
            // its gravityScale; FreezeRotation has no effect, since nothing turns the body.
            Vector2 v = (velocity + total / mass * dt) * (1f / (1f + dt * drag));
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            velocity = v;
            transform.position += (Vector3)(v * dt);
        }
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public abstract bool OverlapPoint(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return (point - (Vector2)transform.position).sqrMagnitude <= r * r;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector2 d = point - (Vector2)transform.position;
            // The box is tested axis-aligned around the position and ignores the transform's
            // rotation, which Unity applies to a box collider.
            return Mathf.Abs(d.x) <= Mathf.Abs(size.x * s.x) / 2 && Mathf.Abs(d.y) <= Mathf.Abs(size.y * s.y) / 2;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        // Even-odd rule over the points placed by the transform.
        public override bool OverlapPoint(Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = transform.TransformPoint(points[i]), b = transform.TransformPoint(points[j]);
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public class BuoyancyEffector2D : Behaviour
    {
        public float linearDrag { get; set; }
        public float flowAngle { get; set; }
        public float flowMagnitude { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get; internal set; }
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        // The first enabled collider on an active object that contains the point.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.live) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D collider && collider.enabled && collider.OverlapPoint(point)) return collider;
                }
            }
            return null;
        }
    }
}
