// Stand-in for the Unity engine: input, time, prefs, box physics, cameras, rendering, audio and animation, done plainly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Alpha0 + i and Keypad0 + i are the digit keys.
    public enum KeyCode
    {
        E,
        R,
        CapsLock,
        Alpha0,
        Keypad0 = Alpha0 + 10
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static HashSet<string> buttons = new HashSet<string>();
        internal static HashSet<string> buttonsDown = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    // Kept in memory.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        /// <summary>
        /// Writes nothing, so values last only for this process, whereas Unity's PlayerPrefs.Save
        /// writes them to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class LayerMask
    {
        static List<string> names = new List<string>();

        // Named layers get numbers from 8 upward in order of first use.
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added on the spot, unlike Unity, where NameToLayer returns -1 for
            // a layer not defined in the project.
            if (!names.Contains(layerName))
                names.Add(layerName);
            return 8 + names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // Hits the nearest enabled box on an active object in the mask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Collider.Active().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                c.Bounds(out var min, out var max);
                // near starts at 0, so a ray starting inside a box hits it at distance 0, unlike
                // Unity, whose raycasts don't detect colliders that contain the origin.
                float near = 0f, far = best;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = Axis(origin, i), v = Axis(d, i);
                    if (Math.Abs(v) < 1e-8f)
                    {
                        if (o < Axis(min, i) || o > Axis(max, i))
                            far = -1f;
                        continue;
                    }
                    float t1 = (Axis(min, i) - o) / v, t2 = (Axis(max, i) - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    best = near;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }
    }

    // An axis-aligned box: the transform's position and lossy scale.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null)
                        return t.GetComponent<Rigidbody>();
                return null;
            }
        }

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            min = transform.position - half;
            max = transform.position + half;
        }

        internal bool Overlaps(Collider other)
        {
            Bounds(out var a0, out var a1);
            other.Bounds(out var b0, out var b1);
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }

        internal static IEnumerable<Collider> Active()
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool detectCollisions = true;
        public float drag;
        public float angularDrag = 0.05f;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public CharacterController controller;
    }

    // Walks on the ground plane y = 0; what it moves into gets OnControllerColliderHit.
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded)
                p.y = 0f;
            velocity = (p - transform.position) / Time.deltaTime;
            transform.position = p;
            // Motion is never blocked by what it overlaps, unlike Unity's CharacterController,
            // which stops or slides at colliders; overlapped colliders only get the message.
            foreach (var c in Active().Where(c => c != this && !c.isTrigger && Overlaps(c)))
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, controller = this });
        }
    }

    public class RenderTexture : Object
    {
        public int width, height;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        // The active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                return GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public RenderTexture activeTexture
        {
            get { return targetTexture; }
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color = new Color(1, 1, 1);

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class Light : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }

    // Emits between Play and Stop.
    public class ParticleSystem : Component
    {
        public bool isEmitting { get; private set; }

        public void Play() { isEmitting = true; }
        public void Stop() { isEmitting = false; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Playing sources advance their time each frame and stop at the clip's end.
    public class AudioSource : Behaviour
    {
        bool playing;
        internal float oneShotLeft;

        public AudioClip clip;
        public float volume = 1f;
        public float time;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return playing || oneShotLeft > 0f; }
        }

        public void Play() { playing = clip != null; }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        /// <summary>
        /// Ignores this source's clip and overwrites any one-shot still playing, whereas Unity
        /// plays one-shots over each other.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { oneShotLeft = clip.length; }

        internal void Advance(float dt)
        {
            oneShotLeft -= dt;
            if (!playing)
                return;
            time += dt;
            if (time < clip.length)
                return;
            if (loop)
                time -= clip.length;
            else
                Stop();
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) { return state == name; }
    }

    // Keeps parameters and layer weights; its state is the one last set with Play (no controller asset here).
    public class Animator : Behaviour
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<int, float> weights = new Dictionary<int, float>();
        string state = "";

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetTrigger(string name) { triggers.Add(name); }
        /// <summary>
        /// GetBool reads the trigger set, and a trigger stays set for good since nothing consumes
        /// it, unlike Unity, where a transition resets it.
        /// </summary>
        public bool GetBool(string name) { return triggers.Contains(name); }
        public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return weights.TryGetValue(layerIndex, out var v) ? v : 0f; }
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() { quitting?.Invoke(); }
    }

    public static class Resources
    {
        // Inactive objects too.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return GameObject.all.SelectMany(g => g.components.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType).ToArray();
        }
    }
}
