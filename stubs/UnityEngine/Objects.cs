/*
 * Stand-in for the Unity engine, not the engine: objects, components, transforms, coroutines and
 * destruction. A destroyed object compares equal to null, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();

        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                doomed.Add((obj, Time.time + t));
            }
        }

        // Copies a GameObject with its children and components into the running scene and returns
        // the copy of what it was given.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = source.Copy(null, source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            SceneManager.Wake();
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        internal static void DestroyDue(bool all)
        {
            foreach (var d in doomed.Where(d => all || Time.Reached(d.time)).ToList())
            {
                doomed.Remove(d);
                d.obj.Kill();
            }
        }

        internal virtual void Kill()
        {
            destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            SceneManager.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // A script that goes inactive loses its coroutines and gets OnDisable, as in Unity.
        public void SetActive(bool value)
        {
            List<MonoBehaviour> live = Scripts().Where(s => s.awoken && s.isActiveAndEnabled).ToList();
            activeSelf = value;
            foreach (MonoBehaviour script in live.Where(s => !s.isActiveAndEnabled))
            {
                script.Disable();
            }
        }

        // The scripts on this object and its children.
        IEnumerable<MonoBehaviour> Scripts() => components.OfType<MonoBehaviour>().Concat(transform.Cast<Transform>().SelectMany(c => c.gameObject.Scripts()));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            SceneManager.Wake();
            return component;
        }

        // Stand-in only: takes this object and its children out of the running scene, as a prefab
        // asset is; Instantiate brings copies in.
        public GameObject MakePrefab()
        {
            Leave();
            return this;
        }

        void Leave()
        {
            SceneManager.objects.Remove(this);
            foreach (Transform child in transform)
            {
                child.gameObject.Leave();
            }
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            GameObject copy = new GameObject(copyName) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.components.AddRange(components.Skip(1).Select(c => c.CopyTo(copy)));
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform, child.name);
            }
            return copy;
        }

        internal override void Kill()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Kill();
            }
            transform.parent = null;
            components.ForEach(c => c.destroyed = true);
            SceneManager.objects.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Read-only here, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        internal override void Kill()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;

        internal bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float time)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Resume(this, routine);

        internal void Disable()
        {
            routines.RemoveAll(r => ReferenceEquals(r.owner, this));
            Send("OnDisable");
        }

        // Runs a message method of the script, public or private; an exception is logged and the
        // frame goes on, as in Unity.
        internal object Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return null;
            }
        }

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    float wait = routine.Current is WaitForSeconds w ? w.seconds : 0.01f;
                    routines.Add((owner, routine, Time.time + wait));
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
        }

        // A coroutine goes on once Time.time reaches its wait, and ends with its object.
        internal static void RunCoroutines(bool clear)
        {
            var due = routines.Where(r => clear || r.owner == null || Time.Reached(r.time)).ToList();
            routines.RemoveAll(due.Contains);
            foreach (var r in due.Where(r => !clear && r.owner != null))
            {
                Resume(r.owner, r.routine);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world position and rotation; positions ignore scale.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here, with FixedUpdate run once per frame, whereas Unity's deltaTime varies from
        /// frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }

        // Due at t, allowing for float error in the frame count times the step.
        internal static bool Reached(float t) => time >= t - 0.001f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
