// Stand-in for Unity: colliders, rigidbodies and Physics (ray casts over collider bounds, plain physics of boxes turned
// about z, with friction, triggers and collisions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// This stub works the value out for any collider, from where the hit lies across the x and
        /// y extent of the collider's bounds. Unity fills it with the mesh's texture coordinate at
        /// the hit, and only for a MeshCollider.
        /// </summary>
        public Vector2 textureCoord { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public class Collision
    {
        internal Collider m_collider;

        public Collider collider { get { return m_collider; } }
        public GameObject gameObject { get { return m_collider.gameObject; } }
        public Transform transform { get { return m_collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>
        /// The ray is tested against the axis-aligned bounds, so a turned box or a mesh is hit
        /// anywhere in its bounding box. Unity tests the collider's real shape.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            float d;
            Bounds b = bounds;
            hitInfo = new RaycastHit();
            if (!b.IntersectRay(ray, out d) || d > distance)
            {
                return false;
            }
            Vector3 p = ray.GetPoint(d), lo = b.min, size = b.size;
            hitInfo = new RaycastHit
            {
                collider = this,
                point = p,
                distance = d,
                textureCoord = new Vector2(size.x == 0f ? 0f : (p.x - lo.x) / size.x, size.y == 0f ? 0f : (p.y - lo.y) / size.y)
            };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                Quaternion r = transform.rotation;
                Vector3 x = r * new Vector3(s.x, 0f, 0f), y = r * new Vector3(0f, s.y, 0f), z = r * new Vector3(0f, 0f, s.z);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z)));
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds
        {
            get
            {
                return sharedMesh == null || sharedMesh.vertices.Length == 0 ? new Bounds(transform.position, transform.lossyScale) : sharedMesh.WorldBounds(transform);
            }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// No rotation is simulated in this stub, so this value has no effect; Unity uses it to
        /// slow the body's spin.
        /// </summary>
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyConstraints constraints { get; set; }

        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime / mass; }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float falloff = explosionRadius <= 0f ? 1f : 1f - Mathf.Clamp01(away.magnitude / explosionRadius);
            AddForce(away.normalized * explosionForce * falloff);
        }

        /// <summary>
        /// The position is set at once here; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public static class Physics
    {
        static readonly HashSet<KeyValuePair<Collider, Collider>> s_ignored = new HashSet<KeyValuePair<Collider, Collider>>();
        static readonly HashSet<int> s_ignoredLayers = new HashSet<int>();
        static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

        public static Vector3 gravity { get; set; }

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            s_ignored.Clear();
            s_ignoredLayers.Clear();
            s_touching.Clear();
        }

        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore)
            {
                s_ignored.Add(new KeyValuePair<Collider, Collider>(a, b));
                s_ignored.Add(new KeyValuePair<Collider, Collider>(b, a));
            }
            else
            {
                s_ignored.Remove(new KeyValuePair<Collider, Collider>(a, b));
                s_ignored.Remove(new KeyValuePair<Collider, Collider>(b, a));
            }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore)
            {
                s_ignoredLayers.Add(key);
            }
            else
            {
                s_ignoredLayers.Remove(key);
            }
        }

        static IEnumerable<Collider> Colliders()
        {
            return Host.s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<Collider>().Where(c => c.enabled);
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, -5); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0).ToArray())
            {
                RaycastHit hit;
                if (c.Raycast(ray, out hit, distance))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        static bool Collides(Collider a, Collider b)
        {
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            return !s_ignored.Contains(new KeyValuePair<Collider, Collider>(a, b)) && !s_ignoredLayers.Contains(Math.Min(la, lb) * 32 + Math.Max(la, lb));
        }

        internal static void Step(float dt)
        {
            Collider[] colliders = Colliders().ToArray();
            foreach (Rigidbody body in Host.s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<Rigidbody>().ToArray())
            {
                if (body.isKinematic || (body.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition)
                {
                    continue;
                }
                Vector3 v = body.velocity + (body.useGravity ? gravity * dt : Vector3.zero);
                v = Freeze(v, body.constraints);
                body.transform.position += v * dt;
                foreach (Collider own in body.GetComponents<Collider>().Where(c => c.enabled && !c.isTrigger))
                {
                    foreach (Collider other in colliders.Where(o => o.gameObject != body.gameObject && !o.isTrigger && Collides(own, o)))
                    {
                        Vector3 push;
                        if (!own.bounds.Intersects(other.bounds) || !Overlap(Corners(own), Corners(other), 0f, out push))
                        {
                            continue;
                        }
                        body.transform.position += push;
                        float into = Vector3.Dot(v, push.normalized);
                        v -= push.normalized * into;
                        // Friction (Unity's default material, 0.6): the speed along the surface falls by 0.6 of the speed
                        // taken against it.
                        v *= into < 0f && v.magnitude > 0f ? Mathf.Max(0f, 1f + 0.6f * into / v.magnitude) : 1f;
                    }
                }
                body.velocity = v;
            }
            Contacts(colliders);
        }

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c)
        {
            return new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x, (c & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y, (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
        }

        static void Contacts(Collider[] colliders)
        {
            var touching = new HashSet<KeyValuePair<Collider, Collider>>();
            // Any attached rigidbody counts as moving here, kinematic ones included, so two
            // kinematic bodies touching each other get collision messages. Unity sends no
            // collision messages for such a pair.
            bool[] moving = colliders.Select(c => c.attachedRigidbody != null).ToArray();
            Bounds[] bounds = moving.Contains(true) ? colliders.Select(c => c.bounds).ToArray() : null;
            for (int i = 0; bounds != null && i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Vector3 push;
                    if ((moving[i] || moving[j]) && a.gameObject != b.gameObject && Collides(a, b) && Touch(bounds[i], bounds[j]) && Overlap(Corners(a), Corners(b), 0.01f, out push))
                    {
                        touching.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
            {
                Notify(pair, s_touching.Contains(pair) ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<Collider, Collider> pair in s_touching.Where(p => !touching.Contains(p) && p.Key != null && p.Value != null).ToArray())
            {
                Notify(pair, "Exit");
            }
            s_touching = touching;
        }

        // The eight corners of a box collider as its transform turns it, or of another collider's bounds.
        static Vector3[] Corners(Collider c)
        {
            BoxCollider box = c as BoxCollider;
            Bounds b = box == null ? c.bounds : new Bounds(box.center, box.size);
            var p = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                var k = new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
                p[i] = box == null ? k : c.transform.TransformPoint(k);
            }
            return p;
        }

        // How far to move box a out of box b in the screen's plane (boxes turned about z): along the edge axis where they
        // overlap least, away from b; false when an axis separates them by more than the margin (touching boxes are within it).
        static bool Overlap(Vector3[] a, Vector3[] b, float margin, out Vector3 push)
        {
            push = Vector3.zero;
            float least = float.MaxValue;
            foreach (Vector3 edge in new[] { a[1] - a[0], a[2] - a[0], b[1] - b[0], b[2] - b[0] })
            {
                Vector3 axis = new Vector3(edge.x, edge.y, 0f);
                if (axis.magnitude < 1e-3f)
                {
                    continue;
                }
                axis = axis.normalized;
                float aLo, aHi, bLo, bHi;
                Project(a, axis, out aLo, out aHi);
                Project(b, axis, out bLo, out bHi);
                float depth = Mathf.Min(aHi - bLo, bHi - aLo);
                if (depth <= -margin)
                {
                    return false;
                }
                if (depth < least)
                {
                    least = depth;
                    push = axis * (aLo + aHi < bLo + bHi ? -depth : depth);
                }
            }
            return least < float.MaxValue;
        }

        static void Project(Vector3[] corners, Vector3 axis, out float lo, out float hi)
        {
            lo = float.MaxValue;
            hi = float.MinValue;
            foreach (Vector3 corner in corners)
            {
                lo = Mathf.Min(lo, Vector3.Dot(corner, axis));
                hi = Mathf.Max(hi, Vector3.Dot(corner, axis));
            }
        }

        static bool Touch(Bounds a, Bounds b)
        {
            b.extents += new Vector3(0.01f, 0.01f, 0.01f);
            return a.Intersects(b);
        }

        static void Notify(KeyValuePair<Collider, Collider> pair, string phase)
        {
            Collider a = pair.Key, b = pair.Value;
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase, b);
                b.gameObject.SendMessage("OnTrigger" + phase, a);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase, new Collision { m_collider = b });
                b.gameObject.SendMessage("OnCollision" + phase, new Collision { m_collider = a });
            }
        }
    }
}
