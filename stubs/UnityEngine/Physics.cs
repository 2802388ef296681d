// Stand-in for UnityEngine (Unity engine API): Camera, Ray, Physics raycasts and triggers, colliders, Rigidbody, LayerMask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names are fixed in this stub, while Unity reads them from the project's
        /// settings, so a layer added there is unknown here and NameToLayer gives -1 for it.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Quad", "Pokemon", "Trainer", "Player", "PokemonCatchScene", "PokemonCatchPokeball" };
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
    }

    /// <summary>A perspective (or orthographic) camera looking along its transform.forward onto a Screen.width x Screen.height screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
        public bool orthographic;
        public float aspect => Screen.width / (float)Screen.height;

        Vector2 Half(float z) => orthographic
            ? new Vector2(orthographicSize * aspect, orthographicSize)
            : new Vector2(Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect * z, Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 h = Half(v.z);
            return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * h.x, (v.y * 2 - 1) * h.y, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 h = Half(local.z);
            if (h.x == 0f || h.y == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / h.x + 1) / 2 * Screen.width, (local.y / h.y + 1) / 2 * Screen.height, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds WorldBounds() => new Bounds();
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    internal struct Bounds
    {
        public Vector3 min, max;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds WorldBounds()
        {
            var b = new Bounds { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
            for (int i = 0; i < 8; i++)
            {
                var c = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                b.min = Vector3.Min(b.min, c); b.max = Vector3.Max(b.max, c);
            }
            return b;
        }
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - size[i] / 2, hi = center[i] + size[i] / 2;
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) { distance = 0; return false; } continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            distance = tmin;
            return tmin <= tmax;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        Vector3 WorldCenter => transform.TransformPoint(center);
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        internal override Bounds WorldBounds() => new Bounds { min = WorldCenter - Vector3.one * WorldRadius, max = WorldCenter + Vector3.one * WorldRadius };
        internal bool Touches(SphereCollider o) => Vector3.Distance(WorldCenter, o.WorldCenter) <= WorldRadius + o.WorldRadius;
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius, disc = b * b - c;
            distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
            if (c <= 0f) distance = 0f;
            return disc >= 0f && -b + Mathf.Sqrt(disc) >= 0f;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~4;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();
        static List<T> Live<T>() where T : Component => Object.FindObjectsOfType<T>().ToList();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            // Unity's raycasts miss a collider that the ray starts inside, but both Hit methods
            // here report such a collider at distance 0.
            foreach (Collider c in Live<Collider>())
                if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Hit(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            return hits.ToArray();
        }

        /// <summary>Moves rigidbodies by velocity and gravity, then sends OnTriggerEnter for pairs that start to overlap.</summary>
        internal static void Step()
        {
            // This stub moves bodies once per rendered frame by Time.deltaTime and applies no
            // collision response, while Unity steps physics on its fixed timestep and pushes
            // colliding bodies apart.
            foreach (Rigidbody rb in Live<Rigidbody>())
                if (!rb.isKinematic)
                {
                    if (rb.useGravity) rb.velocity += gravity * Time.deltaTime;
                    rb.transform.position += rb.velocity * Time.deltaTime;
                }
            var cs = Live<Collider>().Select(c => (c, rb: c.attachedRigidbody, box: c.WorldBounds())).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (a, b) = (cs[i], cs[j]);
                    // Unity sends trigger messages only when one collider is a trigger and one of
                    // the pair has a Rigidbody. Here a trigger touching a static collider also
                    // fires, and two solid colliders where one has a Rigidbody get OnTriggerEnter
                    // where Unity would send OnCollisionEnter.
                    if (a.rb == null && b.rb == null && !a.c.isTrigger && !b.c.isTrigger || a.rb == b.rb && a.c.transform.root == b.c.transform.root) continue;
                    // Boxes are tested by their world axis-aligned bounds, so a rotated box counts
                    // as touching over more space than Unity's exact shape test allows.
                    if (!a.box.Intersects(b.box) || a.c is SphereCollider sa && b.c is SphereCollider sb && !sa.Touches(sb)) continue;
                    now.Add((a.c, b.c));
                    // Only OnTriggerEnter is sent; Unity's OnTriggerStay and OnTriggerExit never
                    // arrive here.
                    if (touching.Contains((a.c, b.c))) continue;
                    Enter(a.c, a.rb, b.c);
                    if (b.c) Enter(b.c, b.rb, a.c);
                }
            touching = now;
        }

        /// <summary>As Unity: to the collider's object, and to its Rigidbody's when that is another.</summary>
        static void Enter(Collider c, Rigidbody rb, Collider other)
        {
            Messages.Send(c.gameObject, "OnTriggerEnter", other, false, false);
            if (rb && c && rb.gameObject != c.gameObject) Messages.Send(rb.gameObject, "OnTriggerEnter", other, false, false);
        }
    }
}
