// Stand-in for the Unity engine (UnityEngine): colliders, Physics.Raycast against box bounds, Rigidbody, Collision.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        // A collider without a shape is a point at its transform.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        // World-space axis-aligned box: center placed by the transform, size scaled by lossyScale.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        // Nearest hit among active, enabled colliders; a box the ray starts inside is not hit, as in Unity.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                Bounds b = c.bounds;
                if (!b.IntersectRay(ray, out float d) || d < 0 || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 p = ray.GetPoint(d);
                Vector3 min = b.min, size = b.size;
                hitInfo = new RaycastHit
                {
                    collider = c, point = p, distance = d, normal = Normal(b, p),
                    textureCoord = new Vector2(Frac(p.x - min.x, size.x), Frac(p.y - min.y, size.y))
                };
            }
            return hitInfo.collider != null;
        }

        static float Frac(float v, float size) => size > 0 ? Mathf.Clamp01(v / size) : 0f;

        static Vector3 Normal(Bounds b, Vector3 p)
        {
            Vector3 q = p - b.center, e = b.extents;
            float dx = Math.Abs(Math.Abs(q.x) - e.x), dy = Math.Abs(Math.Abs(q.y) - e.y), dz = Math.Abs(Math.Abs(q.z) - e.z);
            if (dx <= dy && dx <= dz) return new Vector3(Math.Sign(q.x), 0, 0);
            if (dy <= dz) return new Vector3(0, Math.Sign(q.y), 0);
            return new Vector3(0, 0, Math.Sign(q.z));
        }
    }

    public class Rigidbody : Component
    {
        // The sum of every AddForce so far; nothing is simulated.
        public Vector3 force;
        public void AddForce(Vector3 f) { force += f; }
    }
}
