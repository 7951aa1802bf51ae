// Stand-in for the Unity engine, not the engine: objects, components, the scene and the frame loop,
// just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.doomed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
        }

        // Copies the object, its children and their components; references inside the original point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            foreach (var t in original.transform.Tree())
            {
                map[t.gameObject] = t.gameObject.MemberwiseClone();
                foreach (var c in t.gameObject.components) map[c] = c.MemberwiseClone();
            }
            foreach (var copy in map.Values)
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (var f in type.GetFields(Engine.Fields | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(copy), map));
            // The copy keeps the original's name here, where Unity names the root clone with a
            // "(Clone)" suffix.
            var root = (GameObject)map[original];
            root.transform.position = position;
            root.transform.rotation = rotation;
            var objects = root.transform.Tree().Select(t => t.gameObject).ToList();
            Engine.scene.AddRange(objects);
            Engine.Wake(objects);
            return root;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            var type = value?.GetType();
            var element = type?.GetElementType() ?? type?.GenericTypeArguments.FirstOrDefault();
            if (!(value is IList) || element == null || !typeof(Object).IsAssignableFrom(element)) return value;
            var list = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(type, value);
            for (int i = 0; i < list.Count; i++) list[i] = Remap(list[i], map);
            return list;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is taken as a tag here; Unity throws when a tag that is not defined is set.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is sent here, unlike Unity's AddComponent on an active object; Wake sends
            // it at the next Frame or Instantiate.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T c) return c;
            return default;
        }

        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, where Unity skips them by default.
            return transform.Tree().Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield now, then a step each frame after Update.
        public void StartCoroutine(IEnumerator routine)
        {
            // What the routine yields is ignored: each yield, a WaitForSeconds too, waits one
            // frame here, unlike Unity.
            if (routine.MoveNext()) Engine.routines.Add(routine);
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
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
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(x, y, z);
            else rotation = Quaternion.Euler(x, y, z) * rotation;
        }

        internal IEnumerable<Transform> Tree()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.Tree()));
        }
    }

    // Stand-in only: the scene and the frame loop that the engine runs.
    public static class Engine
    {
        internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<IEnumerator> routines = new List<IEnumerator>();
        static HashSet<Component> awake = new HashSet<Component>(), started = new HashSet<Component>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Component, FieldInfo), object> synced = new Dictionary<(Component, FieldInfo), object>();

        // An empty scene, with no input and no network.
        public static void Reset()
        {
            scene.Clear(); doomed.Clear(); routines.Clear(); awake.Clear(); started.Clear(); touching.Clear(); synced.Clear();
            Time.time = 0;
            Input.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Networking.NetworkServer.active = Networking.NetworkClient.active = false;
            Networking.NetworkManager.singleton = null;
            Application.quitRequested = false;
        }

        // Takes a built object out of the scene, as a prefab: nothing runs on it, Instantiate makes the copies.
        public static void Prefab(GameObject root)
        {
            foreach (var t in root.transform.Tree()) scene.Remove(t.gameObject);
        }

        internal static List<GameObject> Live() { return scene.Where(g => g.activeInHierarchy).ToList(); }

        internal static void Wake(IEnumerable<GameObject> objects)
        {
            foreach (var c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
                if (awake.Add(c)) Send(c, "Awake");
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Wake(scene);
            var steps = routines.ToList();
            var behaviours = scene.SelectMany(g => g.components).OfType<Behaviour>().ToList();
            // A scene object with a network identity starts once the network is up, as UNet spawns it then.
            bool online = Networking.NetworkServer.active || Networking.NetworkClient.active;
            foreach (var b in behaviours)
                if (b.enabled && b.gameObject.activeInHierarchy && (online || !(b is Networking.NetworkBehaviour)) && started.Add(b)) Send(b, "Start");
            // Only Start and Update are sent; this stub never sends FixedUpdate, LateUpdate,
            // OnEnable, OnDisable or OnDestroy.
            foreach (var b in behaviours)
                if (b.enabled && b.gameObject.activeInHierarchy && started.Contains(b)) Send(b, "Update");
            foreach (var r in steps)
                if (!r.MoveNext()) routines.Remove(r);
            // Triggers come after Update and coroutines here, while Unity runs physics and its
            // trigger messages before Update.
            Triggers();
            Hooks();
            foreach (var o in doomed)
            {
                if (o is Component c) c.gameObject.components.Remove(c);
                else if (o is GameObject g)
                {
                    g.transform.parent?.children.Remove(g.transform);
                    foreach (var t in g.transform.Tree()) scene.Remove(t.gameObject);
                }
            }
            doomed.Clear();
            Input.EndFrame();
        }

        // A trigger sphere that starts to overlap another sphere: OnTriggerEnter to both sides' components.
        static void Triggers()
        {
            var all = Object.FindObjectsOfType<SphereCollider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    // No Rigidbody is needed here, unlike Unity, and OnTriggerStay and
                    // OnTriggerExit are never sent.
                    if (!(a.isTrigger || b.isTrigger) || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var c in a.gameObject.components.ToList()) Send(c, "OnTriggerEnter", b);
                    foreach (var c in b.gameObject.components.ToList()) Send(c, "OnTriggerEnter", a);
                }
            touching = now;
        }

        // On a host, a hooked SyncVar that changed has its hook called with the new value.
        static void Hooks()
        {
            bool host = Networking.NetworkServer.active && Networking.NetworkClient.active;
            foreach (var b in Object.FindObjectsOfType<Networking.NetworkBehaviour>())
                foreach (var f in b.GetType().GetFields(Fields))
                {
                    var hook = f.GetCustomAttribute<Networking.SyncVarAttribute>()?.hook;
                    if (hook == null) continue;
                    var value = f.GetValue(b);
                    if (host && synced.TryGetValue((b, f), out var old) && !Equals(old, value)) Send(b, hook, value);
                    synced[(b, f)] = f.GetValue(b);
                }
        }

        // Message methods are private and found by name, as the engine does.
        static void Send(Component c, string message, params object[] args)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                var m = t.GetMethod(message, Fields | BindingFlags.DeclaredOnly);
                if (m == null) continue;
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
        }
    }
}
