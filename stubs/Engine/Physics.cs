// Stand-in for Unity's physics, camera, animation, audio and effects components (UnityEngine).
// Plain: colliders are axis-aligned boxes, the floor is the plane y = 0, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    // A box at its transform's position, sized by its localScale.
    public class Collider : Component
    {
        internal Vector3 min => transform.position - transform.localScale / 2;
        internal Vector3 max => transform.position + transform.localScale / 2;
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class Rigidbody : Component
    {
        Vector3 velocity;
        internal override void tick()
        {
            velocity.y -= 9.8f * Time.deltaTime;
            var p = transform.position + velocity * Time.deltaTime;
            if (p.y <= 0) { p.y = 0; velocity = Vector3.zero; }
            transform.position = p;
        }
    }

    public class CharacterController : Behaviour
    {
        public bool isGrounded { get; private set; }
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            var p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            foreach (var c in colliders(layerMask))
                if (enter(ray, c.min, c.max, out float t, out var normal) && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = t, normal = normal, point = ray.origin + ray.direction * t };
            return hitInfo.collider != null;
        }

        // Every box within the radius of the swept segment, those it starts in as well.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            var r = new Vector3(radius, radius, radius);
            foreach (var c in colliders(layerMask))
            {
                Vector3 min = c.min - r, max = c.max + r, o = ray.origin;
                bool inside = o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z;
                float t = 0;
                if (inside || (enter(ray, min, max, out t, out _) && t <= maxDistance))
                    hits.Add(new RaycastHit { collider = c, distance = t, point = o + ray.direction * t });
            }
            return hits.ToArray();
        }

        static IEnumerable<Collider> colliders(int mask) => Object.FindObjectsOfType<Collider>().Where(c => (mask & (1 << c.gameObject.layer)) != 0);

        // Where the ray enters the box; a ray that starts inside doesn't hit it.
        static bool enter(Ray ray, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; normal = default; return false; }
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                if (a > b) (a, b) = (b, a);
                if (a > tin) { tin = a; axis = i; }
                tout = Math.Min(tout, b);
            }
            t = tin;
            var n = new float[3];
            if (axis >= 0) n[axis] = -Math.Sign(d[axis]);
            normal = new Vector3(n[0], n[1], n[2]);
            return axis >= 0 && tin >= 0 && tin <= tout;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        // A perspective camera with a vertical field of view of 60 degrees.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float k = MathF.Tan(30 * Mathf.Deg2Rad);
            var d = new Vector3((p.x / Screen.width * 2 - 1) * k * Screen.width / Screen.height, (p.y / Screen.height * 2 - 1) * k, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController { }
    public class AvatarMask : Object { }

    // One state of a controller, as the Unity asset held it.
    public class AnimatorState
    {
        public string name;
        public int layer;
        public float length = 1;
        public string parameter; // a bool that enters this state from its layer's first one while true
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public class AnimationEvent
    {
        public float time; // normalized time of the state
        public string functionName;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        AnimatorState[] current = new AnimatorState[4];
        float[] times = new float[4];
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        Dictionary<int, float> weights = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                if (value == controller) return;
                controller = value;
                current = new AnimatorState[4];
                if (value != null) foreach (var s in value.states.GroupBy(s => s.layer).Select(g => g.First())) enter(s);
            }
        }

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0;
        public float GetLayerWeight(int layer) => weights.TryGetValue(layer, out var w) ? w : layer == 0 ? 1 : 0;
        public void SetLayerWeight(int layer, float weight) => weights[layer] = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            current[layer] == null ? default : new AnimatorStateInfo { state = current[layer].name, normalizedTime = times[layer] / current[layer].length };

        public void CrossFadeInFixedTime(string stateName, float transitionDuration)
        {
            var s = controller?.states.FirstOrDefault(x => x.name == stateName);
            if (s != null) enter(s);
        }

        void enter(AnimatorState s)
        {
            current[s.layer] = s;
            times[s.layer] = 0;
            foreach (var b in s.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(s.layer), s.layer);
        }

        AnimatorState first(int layer) => controller.states.First(x => x.layer == layer);

        internal override void tick()
        {
            for (int layer = 0; layer < current.Length; layer++)
            {
                var s = current[layer];
                if (s == null) continue;
                if (s == first(layer))
                {
                    var b = controller.states.FirstOrDefault(x => x.layer == layer && x.parameter != null && GetBool(x.parameter));
                    if (b != null) enter(s = b);
                }
                float before = times[layer] / s.length;
                times[layer] += Time.deltaTime;
                float now = times[layer] / s.length;
                foreach (var e in s.events.Where(e => e.time > before && e.time <= now))
                {
                    gameObject.sendMessage(e.functionName, e);
                    if (controller == null || current[layer] != s) break;
                }
                if (controller == null || current[layer] != s || now < 1) continue;
                if (s == first(layer) || (s.parameter != null && GetBool(s.parameter))) times[layer] -= s.length;
                else enter(first(layer));
            }
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class MeshRenderer : Component { }
    public class MeshFilter : Component { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => play(clip);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => play(clip);
        static void play(AudioClip clip) { if (clip) Console.WriteLine("[sound] " + clip.name); }
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent;
    }

    // Casts its particles as a ray along its forward each frame while it plays.
    public class ParticleSystem : Component
    {
        float range = 10;
        public bool isPlaying { get; private set; }
        List<ParticleCollisionEvent> collisions = new List<ParticleCollisionEvent>();
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(collisions.Where(e => e.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }

        internal override void tick()
        {
            collisions.Clear();
            if (!isPlaying || !Physics.Raycast(new Ray(transform.position, transform.forward), out var hit, range)) return;
            collisions.Add(new ParticleCollisionEvent { colliderComponent = hit.collider });
            gameObject.sendMessage("OnParticleCollision", hit.collider.gameObject);
        }
    }
}
