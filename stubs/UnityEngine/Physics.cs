// Stand-in for Unity's physics (UnityEngine.Collider, BoxCollider, Rigidbody, Physics, Physics2D;
// Unity's engine is not available here): ray casts against the boxes of the live scene objects and
// a plain gravity-and-force integration of rigid bodies, one step after each FixedUpdate pass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>The distance along the (unit) ray at which it enters the box, or -1.</summary>
        internal float Intersect(Ray ray)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) * 0.5f;
                float lo = center[i] - half, hi = center[i] + half;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return -1f;
                }
            }
            // A ray that starts inside the box (entry behind the origin) does not hit it.
            return tMin >= 0f ? tMin : -1f;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            // Unity returns the transform of the attached Rigidbody when the hit collider has one;
            // this stub always returns the collider's own transform.
            get { return m_Collider == null ? null : m_Collider.transform; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }
    }

    public struct RaycastHit2D
    {
        readonly Collider2D m_Collider;

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_Collider != null;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity);
        }

        /// <summary>The nearest enabled box on an active live object that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            List<GameObject> objects = Engine.Objects;
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.isLive || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    var box = c as BoxCollider;
                    if (box == null || !box.enabled || box.m_Destroyed)
                    {
                        continue;
                    }
                    float t = box.Intersect(ray);
                    if (t < 0f)
                    {
                        continue;
                    }
                    Vector3 p = ray.origin + ray.direction * t;
                    float distance = (p - ray.origin).magnitude;
                    if (distance <= maxDistance && distance < best)
                    {
                        best = distance;
                        hitInfo.m_Collider = box;
                        hitInfo.m_Point = p;
                    }
                }
            }
            return hitInfo.m_Collider != null;
        }

        /// <summary>One physics step for the rigid bodies; the engine calls it after each FixedUpdate pass.</summary>
        internal static void Step(float dt)
        {
            List<GameObject> objects = Engine.Objects;
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                bool moves = go.isLive && go.activeInHierarchy;
                foreach (Component c in go.m_Components)
                {
                    var body = c as Rigidbody;
                    if (body == null || body.m_Destroyed)
                    {
                        continue;
                    }
                    if (moves && !body.isKinematic && !body.m_Sleeping)
                    {
                        Vector3 a = body.m_Force / body.mass;
                        if (body.useGravity)
                        {
                            a += gravity;
                        }
                        body.m_Velocity += a * dt;
                        // Unity's physics also resolves collisions, but here bodies only integrate
                        // force and gravity and pass through every collider.
                        body.transform.position += body.m_Velocity * dt;
                    }
                    body.m_Force = Vector3.zero;
                }
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>The scenes have no 2D colliders, so nothing is ever hit.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return default(RaycastHit2D);
        }
    }

    public class Rigidbody : Component
    {
        internal Vector3 m_Velocity = Vector3.zero;
        internal Vector3 m_Force = Vector3.zero;
        /// <summary>
        /// Unity puts a body to sleep by itself once it comes to rest; in this stub a body sleeps
        /// only after Sleep() is called.
        /// </summary>
        internal bool m_Sleeping;

        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                if (value.sqrMagnitude > 0f)
                {
                    m_Sleeping = false;
                }
            }
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector3.zero;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        public bool IsSleeping()
        {
            return m_Sleeping;
        }

        /// <summary>ForceMode.Force: the force acts over the next physics step (divided by mass).</summary>
        public void AddForce(Vector3 force)
        {
            m_Force += force;
            m_Sleeping = false;
        }
    }
}
