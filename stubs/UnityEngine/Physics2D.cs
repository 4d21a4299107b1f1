/*
 * Stand-in for the engine's 2D physics, kept plain: bodies move by their velocity, which drag
 * slows, with no gravity; a spring joint puts its connected body's anchor on the joint each step;
 * circle and polygon colliders report trigger entries and solid contacts (without pushing apart),
 * and the mouse finds the top-most collider under it.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force, Impulse
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public bool isKinematic;
        public float mass = 1;
        public float drag;
        public float angularDrag;
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Looks only on the collider's own object, where Unity also finds a Rigidbody2D on a
        /// parent, so a child collider here counts as static.
        /// </summary>
        public Rigidbody2D attachedRigidbody => gameObject.GetComponent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 Center => transform.TransformPoint(offset);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] path = new Vector2[0];

        public void SetPath(int index, Vector2[] points) => path = (Vector2[])points.Clone();

        internal Vector2[] WorldPath()
        {
            var world = new Vector2[path.Length];
            for (int i = 0; i < path.Length; i++)
                world[i] = transform.TransformPoint(path[i]);
            return world;
        }
    }

    public class SpringJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        /// <summary>
        /// distance, autoConfigureDistance, dampingRatio and frequency are never read by Step,
        /// unlike Unity, where they set the spring's rest length, stiffness and damping.
        /// </summary>
        public float distance;
        public bool autoConfigureDistance = true;
        public float dampingRatio;
        public float frequency;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.liveObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                // A kinematic body keeps still here whatever its velocity, unlike Unity, where a
                // kinematic body still moves by its velocity.
                if (body != null && body.simulated && !body.isKinematic && (body.velocity.x != 0 || body.velocity.y != 0))
                {
                    go.transform.position += (Vector3)(body.velocity * dt);
                    body.velocity = body.velocity * (1 / (1 + dt * body.drag));
                }
                SpringJoint2D joint = go.GetComponent<SpringJoint2D>();
                if (joint != null && joint.enabled && joint.connectedBody && joint.connectedBody.simulated)
                {
                    Transform target = joint.connectedBody.transform;
                    Vector3 offset = target.TransformPoint(joint.connectedAnchor) - target.position;
                    Vector3 to = go.transform.TransformPoint(joint.anchor) - offset;
                    target.position = new Vector3(to.x, to.y, target.position.z);
                    joint.connectedBody.velocity = Vector2.zero;
                }
            }
            Contacts();
        }

        static List<Collider2D> Colliders()
        {
            var result = new List<Collider2D>();
            foreach (GameObject go in Engine.liveObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D collider && collider.enabled && !collider.destroyed)
                    {
                        Rigidbody2D body = collider.attachedRigidbody;
                        if (body == null || body.simulated)
                            result.Add(collider);
                    }
                }
            }
            return result;
        }

        static void Contacts()
        {
            List<Collider2D> colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null) || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    // Triggers get only OnTriggerEnter2D, once when an overlap begins; Unity also
                    // sends OnTriggerStay2D and OnTriggerExit2D.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!touching.Contains((a, b)))
                        {
                            Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                            Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                        }
                    }
                    else
                    {
                        // Solid contacts get OnCollisionStay2D each step and never
                        // OnCollisionEnter2D, which Unity sends when a contact begins.
                        Engine.SendToObject(a.gameObject, "OnCollisionStay2D", new Collision2D { collider = b });
                        Engine.SendToObject(b.gameObject, "OnCollisionStay2D", new Collision2D { collider = a });
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (!now.Contains((a, b)) && !a.isTrigger && !b.isTrigger && a && b)
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionExit2D", new Collision2D { collider = b });
                    Engine.SendToObject(b.gameObject, "OnCollisionExit2D", new Collision2D { collider = a });
                }
            }
            touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.Center, cb.Center) <= ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D circle && b is PolygonCollider2D polygon)
                return CircleInPolygon(circle, polygon);
            if (b is CircleCollider2D circle2 && a is PolygonCollider2D polygon2)
                return CircleInPolygon(circle2, polygon2);
            // Two polygons never overlap here, unlike Unity, which detects contacts between
            // polygon colliders.
            return false;
        }

        static bool CircleInPolygon(CircleCollider2D circle, PolygonCollider2D polygon)
        {
            Vector2[] path = polygon.WorldPath();
            Vector2 c = circle.Center;
            if (Contains(path, c))
                return true;
            for (int i = 0; i < path.Length; i++)
            {
                if (SegmentDistance(c, path[i], path[(i + 1) % path.Length]) <= circle.WorldRadius)
                    return true;
            }
            return false;
        }

        static bool Contains(Vector2[] path, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
            {
                if ((path[i].y > p.y) != (path[j].y > p.y) &&
                    p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                    inside = !inside;
            }
            return inside;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float lengthSquared = ab.x * ab.x + ab.y * ab.y;
            float t = lengthSquared == 0 ? 0 : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSquared);
            return Vector2.Distance(p, a + ab * t);
        }

        /// <summary>The top-most object (lowest z, then newest) with an enabled collider at point whose behaviours have the message.</summary>
        internal static GameObject ObjectUnder(Vector3 point, string message)
        {
            GameObject best = null;
            foreach (GameObject go in Engine.liveObjects)
            {
                if (!go.activeInHierarchy || !Engine.HasMessage(go, message))
                    continue;
                foreach (Component c in go.components)
                {
                    bool hit = c is CircleCollider2D circle && circle.enabled && Vector2.Distance(circle.Center, point) <= circle.WorldRadius
                        || c is PolygonCollider2D polygon && polygon.enabled && Contains(polygon.WorldPath(), point);
                    if (hit && (best == null || go.transform.position.z <= best.transform.position.z))
                        best = go;
                }
            }
            return best;
        }
    }
}
