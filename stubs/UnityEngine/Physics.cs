// Stand-in for the engine's physics (UnityEngine), kept plain: sphere and box colliders, rigidbodies that
// move under gravity on the fixed step, ray and overlap queries, and contacts that send OnTriggerEnter or
// OnCollisionEnter when two colliders start to overlap. Bodies do not bounce off each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>();

        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        // Fills the layer table, as a project's settings do; NameToLayer gives -1 for a name not in it.
        public static void DefineLayer(int layer, string name) => s_layers[name] = layer;
        /// <summary>
        /// The engine also knows its other built-in layers, such as "Ignore Raycast" as 2, but this
        /// stub gives -1 for any name except "Default" until DefineLayer adds it.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : s_layers.TryGetValue(layerName, out int l) ? l : -1;
        internal static void Reset() => s_layers.Clear();
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal Vector3 worldCenter => transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center);
        internal abstract Vector3 ClosestPoint(Vector3 point);
        internal abstract bool Ray(Vector3 origin, Vector3 dir, out float distance);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z))); } }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 d = point - worldCenter;
            return d.magnitude <= worldRadius ? point : worldCenter + d.normalized * worldRadius;
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 m = origin - worldCenter;
            float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - worldRadius * worldRadius;
            distance = 0;
            // A ray that starts inside a collider does not hit it, as in the engine.
            if (c <= 0) return false;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return false;
            distance = -b - MathF.Sqrt(disc);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        Vector3 half => Vector3.Scale(transform.lossyScale, size) * 0.5f;
        Vector3 ToLocal(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - worldCenter);

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 h = half, l = ToLocal(point);
            Vector3 c = new Vector3(Math.Clamp(l.x, -MathF.Abs(h.x), MathF.Abs(h.x)), Math.Clamp(l.y, -MathF.Abs(h.y), MathF.Abs(h.y)), Math.Clamp(l.z, -MathF.Abs(h.z), MathF.Abs(h.z)));
            return worldCenter + transform.rotation * c;
        }

        internal override bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 o = ToLocal(origin), d = Quaternion.Inverse(transform.rotation) * dir, h = half;
            float near = 0, far = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { MathF.Abs(h.x), MathF.Abs(h.y), MathF.Abs(h.z) };
            distance = 0;
            if (MathF.Abs(o.x) <= hh[0] && MathF.Abs(o.y) <= hh[1] && MathF.Abs(o.z) <= hh[2]) return false;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(dd[i]) < 1e-8f)
                {
                    if (MathF.Abs(oo[i]) > hh[i]) return false;
                    continue;
                }
                float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public float mass = 1f;

        /// <summary>
        /// The engine stores the force and applies it on the next physics step, so its velocity
        /// stays the same until then; this stub adds to velocity at once. Only the Force and
        /// Impulse modes exist here.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Impulse: velocity += force / mass; break;
            }
        }

        // The push falls off linearly to nothing at the radius; the upwards modifier lowers the centre.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier, d = transform.position - from;
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0 && distance > explosionRadius)
                return;
            float falloff = explosionRadius > 0 ? 1f - distance / explosionRadius : 1f;
            AddForce(d.normalized * explosionForce * falloff, mode);
        }

        internal void Move(float dt)
        {
            if (isKinematic)
                return;
            if (useGravity)
                velocity += Physics.gravity * dt;
            velocity *= 1f / (1f + drag * dt);
            transform.position += velocity * dt;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int AllLayers = ~0;
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            s_touching.Clear();
            LayerMask.Reset();
        }

        static Collider[] All(int layerMask) => EngineLoop.Live.SelectMany(go => go.m_components.OfType<Collider>())
            .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in All(layerMask))
                if (c.Ray(origin, dir, out float d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = origin + dir * d, distance = d, collider = c };
                }
            return hitInfo.collider is not null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            All(layerMask).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        static bool Inside(Collider c, Vector3 point) => Vector3.Distance(c.ClosestPoint(point), point) < 1e-4f;

        // The point of either collider nearest the other's centre lies inside the other.
        static bool Overlap(Collider a, Collider b) =>
            Inside(b, a.ClosestPoint(b.worldCenter)) || Inside(a, b.ClosestPoint(a.worldCenter));

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in EngineLoop.Live.SelectMany(go => go.m_components.OfType<Rigidbody>()).ToArray())
                body.Move(dt);

            Collider[] all = All(AllLayers);
            Rigidbody[] bodies = Array.ConvertAll(all, c => c.attachedRigidbody);
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    // Pairs are kept whenever at least one side has a rigidbody, kinematic or not.
                    // The engine sends no collision messages between a kinematic body and a static
                    // collider, but this stub sends OnCollisionEnter for them all the same.
                    if ((ra is null && rb is null) || ReferenceEquals(ra, rb) || !Overlap(a, b))
                        continue;
                    touching.Add((a, b));
                    if (!s_touching.Contains((a, b)))
                        entered.Add((a, b));
                }
            s_touching = touching;

            foreach ((Collider a, Collider b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    // The point lies on the collider without a rigidbody (the first when both have one),
                    // nearest the other's centre: a ball lands on a flat target straight below it.
                    Collider on = b.attachedRigidbody is null ? b : a, other = on == a ? b : a;
                    ContactPoint[] contact = { new ContactPoint { point = on.ClosestPoint(other.worldCenter) } };
                    Send(a, "OnCollisionEnter", new Collision { collider = b, contacts = contact });
                    Send(b, "OnCollisionEnter", new Collision { collider = a, contacts = contact });
                }
            }
        }

        static void Send(Collider to, string message, object arg)
        {
            if (Object.Dead(to))
                return;
            foreach (Component c in to.gameObject.m_components.ToArray())
                if (c is MonoBehaviour b && !b.m_destroyed)
                    EngineLoop.Call(b, message, arg);
        }
    }
}
