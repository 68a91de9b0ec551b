// Stand-in for the Unity engine's built-in components: a plain physics (a rigidbody moves by its
// velocity and gravity, box colliders are tested as world-aligned boxes for triggers and raycasts,
// with no collision response), audio sources that only keep their state and play time, and the
// renderers, animator, particle systems, camera and fonts, which draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    #region Physics

    /// <summary>
    /// Only the rotation flags exist here, with Unity's values; Unity also has position freezes and
    /// combined flags.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float bounciness;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 point)
        {
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
        }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
                && min.z <= other.max.z && max.z >= other.min.z;
        }

        // Slab test: distance along the ray to the box and the face's normal.
        internal bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            float near = 0f;
            float far = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z };
            float[] high = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis];
                float t2 = (high[axis] - origin[axis]) / direction[axis];
                float entrySign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    entrySign = 1f;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    if (axis == 0) normal.x = entrySign;
                    if (axis == 1) normal.y = entrySign;
                    if (axis == 2) normal.z = entrySign;
                }
                far = Math.Min(far, t2);
                if (near > far)
                {
                    distance = 0f;
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material = new PhysicMaterial();

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world-aligned box around the rotated, scaled box.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(size * 0.5f, transform.lossyScale);
                Quaternion rotation = transform.rotation;
                Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
                Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
                Vector3 az = rotation * new Vector3(0f, 0f, half.z);
                Vector3 extents = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), extents * 2f);
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 normal;
        public Vector3 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        static IEnumerable<Collider> ActiveColliders()
        {
            return Engine.ActiveComponents().OfType<Collider>().Where(c => c.enabled);
        }

        /// <summary>
        /// The nearest solid (non-trigger) collider on the ray, leaving out those the ray starts in.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool hit = false;
            foreach (Collider collider in ActiveColliders())
            {
                Bounds box = collider.bounds;
                // Triggers are skipped here, while Unity's raycast hits them by default
                // (Physics.queriesHitTriggers). The box tested is the world-aligned box around
                // each collider, not the collider's rotated shape as in Unity.
                if (collider.isTrigger || box.Contains(ray.origin)) continue;
                if (box.IntersectRay(ray, out float distance, out Vector3 normal) && distance <= best)
                {
                    best = distance;
                    hit = true;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, normal = normal, point = ray.origin + ray.direction * distance };
                }
            }
            return hit;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }

        /// <summary>
        /// Moves each dynamic body by gravity and velocity, then sends OnTriggerEnter and
        /// OnTriggerExit for trigger boxes that start or stop overlapping a collider, where one of
        /// the two has a rigidbody.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Engine.ActiveComponents().OfType<Rigidbody>().ToArray())
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * deltaTime;
                body.transform.position += body.velocity * deltaTime;
            }
            Collider[] colliders = ActiveColliders().ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody bodyA = a.attachedRigidbody;
                    Rigidbody bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            }
            // Only entry and exit are sent here; Unity also sends OnTriggerStay on each physics
            // step while a pair overlaps.
            foreach ((Collider a, Collider b) in now)
            {
                if (!touching.Contains((a, b))) SendTrigger("OnTriggerEnter", a, b);
            }
            foreach ((Collider a, Collider b) in touching.ToArray())
            {
                if (!now.Contains((a, b)) && a != null && b != null) SendTrigger("OnTriggerExit", a, b);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void SendTrigger(string message, Collider a, Collider b)
        {
            foreach (Component component in a.gameObject.components.ToArray())
            {
                // Only enabled scripts get the message here; Unity sends trigger messages to
                // disabled MonoBehaviours too.
                if (component is MonoBehaviour script && script.enabled) Engine.Call(script, message, b);
            }
            foreach (Component component in b.gameObject.components.ToArray())
            {
                if (component is MonoBehaviour script && script.enabled) Engine.Call(script, message, a);
            }
        }
    }

    #endregion

    #region Audio

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays nothing: it keeps its clip, loop, volume and pitch, and its play time runs on until a
    /// clip that does not loop ends.
    /// </summary>
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public float time;
        bool paused;

        public bool isPlaying { get { return playing.Contains(this) && !paused; } }

        public void Play()
        {
            time = 0f;
            paused = false;
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void Stop()
        {
            paused = false;
            time = 0f;
            playing.Remove(this);
        }

        public void Pause() { paused = playing.Contains(this); }

        public void UnPause() { paused = false; }

        internal static void Reset() { playing.Clear(); }

        internal static void Advance(float deltaTime)
        {
            foreach (AudioSource source in playing.ToArray())
            {
                if (source.destroyed || source.clip == null)
                {
                    playing.Remove(source);
                    continue;
                }
                if (source.paused) continue;
                source.time += deltaTime * source.pitch;
                if (source.time >= source.clip.length)
                {
                    if (source.loop) source.time = source.clip.length > 0f ? source.time % source.clip.length : 0f;
                    else source.Stop();
                }
            }
        }
    }

    #endregion

    #region Rendering

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class Camera : Behaviour { }

    public class Projector : Behaviour { }

    public class Font : Object { }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name is accepted, and one never set reads false with no warning; Unity warns when
        /// its controller has no such parameter.
        /// </summary>
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class ParticleSystem : Component
    {
        float emissionRate = 10f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only this system starts; Unity's Play also starts its child systems by default.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>Like the engine's modules, a copy still sets the system it came from.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rate
            {
                get { return system.emissionRate; }
                set { system.emissionRate = value; }
            }
        }
    }

    #endregion
}
