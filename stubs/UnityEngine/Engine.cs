/*
 * Stand-in for the Unity engine and TextMesh Pro, not the engine: input, the frame loop and scene
 * loading, and the rendering, sound and animation objects, which only keep what they are told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        // Stand-in only: the keys and buttons held and the axes moved in the coming frame.
        public static void Set(IEnumerable<KeyCode> keys, Dictionary<string, float> moved)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
            axes = moved;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        /// <summary>
        /// Only button 0 is ever reported down here, unlike Unity, where 1 and 2 are the other
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);

        // Fire1 is the left mouse button or left ctrl.
        public static bool GetButton(string buttonName) => Fire1(held);
        public static bool GetButtonDown(string buttonName) => Fire1(held) && !Fire1(before);
        public static bool GetButtonUp(string buttonName) => !Fire1(held) && Fire1(before);

        static bool Fire1(HashSet<KeyCode> keys) => keys.Contains(KeyCode.Mouse0) || keys.Contains(KeyCode.LeftControl);

        /// <summary>
        /// The keys give exactly 0 or 1 with no smoothing, unlike Unity's GetAxis, and any other
        /// name gives 0 when not moved this frame, where Unity throws for an axis not in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
                default:
                    return axes.TryGetValue(axisName, out float value) ? value : 0f;
            }
        }

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        static float Pair(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never turns false again here, since clips have no length; in Unity it does
        /// once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void PlayOneShot(AudioClip oneShot) => isPlaying = true;
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent;
        public Vector3 intersection, normal;
    }

    // Each Play sends one particle along the object's forward in the next physics step.
    public class ParticleSystem : Component
    {
        List<ParticleCollisionEvent> events = new List<ParticleCollisionEvent>();
        bool emitting;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = emitting = true;

        public void Stop() => isPlaying = false;

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(events.Where(e => e.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }

        internal void Emit()
        {
            if (!emitting)
            {
                return;
            }
            emitting = false;
            events = new List<ParticleCollisionEvent>();
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, float.PositiveInfinity))
            {
                events.Add(new ParticleCollisionEvent { colliderComponent = hit.collider, intersection = hit.point, normal = hit.normal });
                foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().Where(s => s.isActiveAndEnabled).ToList())
                {
                    script.Send("OnParticleCollision", hit.collider.gameObject);
                }
            }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => SceneManager.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Draws nothing; in Unity this shows only in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static int? pending;
        static bool running;
        static int frames;

        // Stand-in only: the start hands one builder per build index; objects is the running scene.
        public static Action[] builders;
        public static readonly List<GameObject> objects = new List<GameObject>();

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        // Stand-in only: one frame, as the start and the tests drive it.
        public static void Frame()
        {
            Time.time = ++frames * Time.deltaTime;
            Wake();
            foreach (MonoBehaviour script in Scripts().Where(s => s.awoken && !s.started))
            {
                script.started = true;
                if (script.Send("Start") is System.Collections.IEnumerator routine)
                {
                    script.StartCoroutine(routine);
                }
            }
            Send("FixedUpdate");
            Physics.Step();
            Send("Update");
            MonoBehaviour.RunCoroutines(false);
            Object.DestroyDue(false);
            if (pending is int index)
            {
                pending = null;
                running = false;
                objects.ToList().ForEach(o => o.Kill());
                MonoBehaviour.RunCoroutines(true);
                Object.DestroyDue(true);
                builders[index]();
                running = true;
                Wake();
            }
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        // Awake on every script of an active object that has not had it, once the scene runs.
        internal static void Wake()
        {
            if (!running)
            {
                return;
            }
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                script.Send("Awake");
            }
        }

        static List<MonoBehaviour> Scripts() => Live<MonoBehaviour>().Where(s => s.enabled).ToList();

        static void Send(string message)
        {
            foreach (MonoBehaviour script in Scripts().Where(s => s.started && s.isActiveAndEnabled))
            {
                script.Send(message);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call) => listeners += call;

            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
