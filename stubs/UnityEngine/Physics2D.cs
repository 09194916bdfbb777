// Stand-in for the Unity engine (UnityEngine): 2D colliders, bodies and joints, kept as data; nothing is simulated. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial;
        internal virtual float area => 0; // local units, for Rigidbody2D.useAutoMass
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override float area => Math.Abs(size.x * size.y);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float area => (float)Math.PI * radius * radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public Vector2[] points { get => GetPath(0); set => SetPath(0, value); }
        public int pathCount => paths.Count;
        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
        public void SetPath(int index, Vector2[] points) => paths[index] = (Vector2[])points.Clone();

        // Beside a SpriteRenderer whose sprite has physics shapes, those shapes become the paths.
        internal override void added()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            Sprite sprite = sr == null ? null : sr.sprite;
            if (sprite == null || sprite.GetPhysicsShapeCount() == 0) return;
            paths.Clear();
            var shape = new List<Vector2>();
            for (int i = 0; i < sprite.GetPhysicsShapeCount(); i++)
            {
                sprite.GetPhysicsShape(i, shape);
                paths.Add(shape.ToArray());
            }
        }

        // Shoelace formula over each path.
        internal override float area
        {
            get
            {
                float sum = 0;
                foreach (var p in paths)
                {
                    float s = 0;
                    for (int i = 0; i < p.Length; i++)
                    {
                        Vector2 a = p[i], b = p[(i + 1) % p.Length];
                        s += a.x * b.y - b.x * a.y;
                    }
                    sum += Math.Abs(s) / 2;
                }
                return sum;
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get => (Vector2[])pts.Clone(); set => pts = (Vector2[])value.Clone(); }
    }

    public class Rigidbody2D : Component
    {
        float m = 1;
        bool autoMass;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float angularDrag = 0.05f;

        // While useAutoMass is on, a mass set by hand is ignored, as in Unity.
        public float mass { get => m; set { if (!autoMass) m = value; } }

        // Turning it on sets the mass to the world area of the enabled colliders on the object, density 1.
        public bool useAutoMass
        {
            get => autoMass;
            set
            {
                autoMass = value;
                if (!value) return;
                m = 0;
                var s = transform.lossyScale;
                foreach (var c in GetComponents<Collider2D>()) if (c.enabled) m += c.area * Math.Abs(s.x * s.y);
            }
        }
    }

    public class HingeJoint2D : Behaviour { public Rigidbody2D connectedBody; }

    public class Collision2D { public GameObject gameObject; }
}
