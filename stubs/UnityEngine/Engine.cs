// Stand-in for the Unity engine's core (UnityEngine): scene objects, components, Instantiate and
// Destroy, and the frame loop with Awake, Start, Update and coroutines on scaled time. It draws
// nothing; example/ builds each scene's objects through Engine.Build, as a scene file would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Unlike Unity, the copy gets no Awake or Start, and its components are shallow clones
        /// whose references into the original are not moved to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Engine.Copy(original, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// A component passed in fails the cast, whereas Unity's Destroy removes just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy((GameObject)obj, t);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Awake and Start run only for scripts present when a scene loads; Unity calls Awake as
        /// soon as a script is added to an active object.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default.
        /// </summary>
        public T GetComponentInChildren<T>() =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored and position is not tied to the parent's, as it is in
        /// Unity.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public void SetAsLastSibling() => SetParent(parent);

        /// <summary>
        /// Only a direct child's name matches; Unity also takes paths such as "a/b".
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    /// <summary>
    /// The engine's loop. Ten frames make a game second; Time.timeScale scales the clock that
    /// WaitForSeconds and Destroy run on.
    /// </summary>
    public static class Engine
    {
        public const double FrameStep = 0.1;
        public static List<GameObject> Objects = new List<GameObject>();
        public static Action<int> Build;
        public static int Scene = -1;
        internal static int Pending = -1;
        public static bool Quit;
        static double Clock;
        static List<(double at, MonoBehaviour owner, IEnumerator routine)> routines = new List<(double, MonoBehaviour, IEnumerator)>();
        static List<(double at, GameObject obj)> destroys = new List<(double, GameObject)>();

        /// <summary>Loads a pending scene, then moves the clock on, resumes due coroutines,
        /// runs Update and carries out due Destroys.</summary>
        public static void Frame()
        {
            if (Pending >= 0) Load();
            Clock += FrameStep * Time.timeScale;
            // Coroutines resume before Update here; Unity resumes them after it.
            foreach (var r in routines.Where(r => Clock >= r.at - 1e-6).ToList())
            {
                routines.Remove(r);
                // Only a removed owner stops a coroutine; in Unity deactivating the object stops
                // it too.
                if (Objects.Contains(r.owner.gameObject)) Resume(r.owner, r.routine);
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled)) Call(b, "Update");
            foreach (var d in destroys.Where(d => Clock >= d.at - 1e-6).ToList())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
        }

        static void Load()
        {
            Objects = new List<GameObject>();
            routines.Clear();
            destroys.Clear();
            Scene = Pending;
            Pending = -1;
            Build(Scene);
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour b in all) Call(b, "Awake");
            foreach (MonoBehaviour b in all.Where(b => b.enabled)) Call(b, "Start");
        }

        static List<MonoBehaviour> Behaviours() =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(b, null);

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine.Current is WaitForSeconds wait ? Clock + wait.seconds : Clock, owner, routine));
        }

        internal static void Destroy(GameObject obj, float t) => destroys.Add((Clock + t, obj));

        /// <summary>Takes an object and its children out of the scene, as a prefab is kept.</summary>
        public static void Remove(GameObject obj)
        {
            Objects.Remove(obj);
            foreach (Transform child in obj.transform.children) Remove(child.gameObject);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (Component component in original.components)
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
            copy.transform.SetParent(parent);
            return copy;
        }
    }
}
