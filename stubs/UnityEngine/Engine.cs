// A stand-in for the Unity engine: objects, components, scenes and the frame loop (../shared/host.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        internal virtual bool Gone { get { return destroyed; } }

        public static bool operator ==(Object a, Object b) {
            bool noA = (object)a == null || a.Gone, noB = (object)b == null || b.Gone;
            return noA || noB ? noA && noB : (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return base.Equals(o); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj, float t = 0f) {
            // The cast makes this stub throw InvalidCastException when given a component, unlike
            // Unity, which removes just that component.
            Engine.due.Add(Tuple.Create((GameObject)obj, Engine.clock + t));
        }

        public static void DontDestroyOnLoad(Object target) {
            ((GameObject)target).kept = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            int made = Engine.all.Count;
            GameObject copy = Copy((GameObject)original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Awake(made);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent) {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.active = original.active;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Where(c => !(c is Transform))) {
                // MemberwiseClone is shallow, so reference-type fields stay shared with the
                // original. Unity's Instantiate copies serialized fields instead.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.Add(clone);
            }
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        internal bool active = true, kept, prefab;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        internal override bool Gone {
            get { return destroyed || transform.parent != null && transform.parent.gameObject.Gone; }
        }

        internal GameObject root { get { return transform.parent == null ? this : transform.parent.gameObject.root; } }

        internal bool Live { get { return !Gone && !root.prefab && activeInHierarchy; } }

        bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            Add(c);
            return c;
        }

        internal void Add(Component c) {
            components.Add(c);
            Engine.all.Add(c);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            // An undefined tag gives an empty array here, unlike Unity, which throws. This stub
            // also returns the newest objects first.
            return Engine.objects.Where(o => o.tag == tag && o.Live).Reverse().ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        internal override bool Gone { get { return gameObject.Gone; } }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component {
        public bool enabled = true;

        internal bool Live { get { return enabled && gameObject.Live; } }
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public static void print(object message) { Console.WriteLine(message); }

        internal void Call(string message, params object[] args) {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public static class Time {
        public static float timeScale = 1f;

        /// <summary>
        /// deltaTime here is a fixed 0.02 scaled by timeScale, unlike Unity, where it follows the
        /// real frame time.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    // Not the engine's API: what the example needs to register scenes and run frames.
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> all = new List<Component>();
        internal static List<Tuple<GameObject, float>> due = new List<Tuple<GameObject, float>>();
        internal static float clock;
        internal static int load = -1;
        static Action[] scenes;

        public static int scene { get; private set; }

        public static void Begin(params Action[] builders) {
            scenes = builders;
            objects.Clear();
            all.Clear();
            due.Clear();
            Physics.touching.Clear();
            Time.timeScale = 1f;
            Input.Clear();
            load = 0;
            Frame();
        }

        public static GameObject Prefab(GameObject o) {
            o.prefab = true;
            return o;
        }

        public static void Frame() {
            if (load >= 0) {
                objects.ForEach(o => o.destroyed |= !o.root.kept);
                Sweep();
                scene = load;
                load = -1;
                int made = all.Count;
                scenes[scene]();
                Awake(made);
            }
            foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().ToArray()) {
                if (!b.started && b.Live) {
                    b.started = true;
                    b.Call("Start");
                }
            }
            if (Time.timeScale > 0f) {
                // FixedUpdate runs exactly once per frame here, unlike Unity, which may run it
                // zero or several times per frame.
                Send(all, "FixedUpdate");
                Physics.Step();
            }
            Send(all, "Update");
            Send(all, "LateUpdate");
            clock += Time.deltaTime;
            foreach (Tuple<GameObject, float> d in due.Where(d => d.Item2 <= clock).ToArray()) {
                d.Item1.destroyed = true;
                due.Remove(d);
            }
            Sweep();
            Input.taps.Clear();
        }

        internal static void Awake(int made) {
            foreach (MonoBehaviour b in all.Skip(made).OfType<MonoBehaviour>().ToArray()) {
                if (b.Live) {
                    b.Call("Awake");
                }
            }
        }

        internal static void Send(IEnumerable<Component> list, string message, params object[] args) {
            foreach (MonoBehaviour b in list.OfType<MonoBehaviour>().ToArray()) {
                if (b.started && b.Live) {
                    b.Call(message, args);
                }
            }
        }

        static void Sweep() {
            objects.RemoveAll(o => o.Gone);
            all.RemoveAll(c => c.Gone);
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(int sceneBuildIndex) { Engine.load = sceneBuildIndex; }
    }
}
