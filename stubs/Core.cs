// Stand-in for the Unity engine (not Unity's code): objects, components, transforms, and the frame
// loop that the host drives with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        // A destroyed object tests false and equals null, as in Unity.
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// This casts to GameObject, so passing a component throws InvalidCastException, unlike
        /// Unity, which clones that component's whole GameObject.
        /// </summary>
        public static Object Instantiate(Object original) => Engine.Clone((GameObject)original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Clone((GameObject)original, (position, rotation));
        public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj, Time.time + t));
        public static Object[] FindObjectsOfType(Type type) =>
            Engine.All<Component>().Where(type.IsInstanceOfType).ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true, inScene = true;
        public Transform transform;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            Engine.objects.Add(this);
        }

        public bool active
        {
            get => activeSelf;
            // Activating only runs pending Awakes; OnEnable and OnDisable are never called, unlike
            // in Unity.
            set { activeSelf = value; if (value) Engine.AwakeTree(this); }
        }
        internal bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.Attach(this);
            if (c is MonoBehaviour m && inScene && activeInHierarchy) Engine.Awake(m);
            return c;
        }

        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
            {
                var m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (m == null) continue;
                found = true;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver) throw new MissingMethodException(name, method);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        internal void Attach(GameObject g) { gameObject = g; g.components.Add(this); }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public AudioSource audio => GetComponent<AudioSource>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
        public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value, options);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Transform : Component
    {
        Vector3 local;
        Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // Setting the parent keeps the world pose, as in Unity.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var p = position; var r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p; rotation = r;
            }
        }
        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + parentTransform.rotation * local;
            set => local = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public void Rotate(Vector3 eulers, Space space = Space.Self)
        {
            if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? rotation * v : v;
        public void LookAt(Vector3 target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target - position, worldUp);
        /// <summary>
        /// Only direct children are matched, by exact name, so a path with slashes finds nothing,
        /// unlike Unity's Transform.Find.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public int childCount => children.Count;
        internal void CopyPose(Transform t) { local = t.local; localRotation = t.localRotation; }
    }

    /// <summary>The frame loop and the scene's bookkeeping; the host calls Frame, Reset and Prefab.</summary>
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float wake; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static List<Routine> routines = new List<Routine>();
        static GameObject mouseTarget;
        static bool wasHeld;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); routines.Clear();
            mouseTarget = null; wasHeld = false; frame = 0;
            Input.Clear(); GUI.drawn.Clear();
            Screen.width = 640; Screen.height = 480;
            Application.isWebPlayer = Application.isEditor = Application.quitRequested = false;
            AudioListener.volume = 1;
        }

        /// <summary>Takes a hierarchy out of the scene, as a prefab asset that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in Tree(root)) { g.inScene = false; objects.Remove(g); }
            return root;
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        internal static List<T> All<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.components) if (c is T t) list.Add(t);
            return list;
        }
        static bool Alive(Component c) => !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy;

        internal static object Call(Component c, string method)
        {
            var key = (c.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            return m?.Invoke(c, null);
        }

        internal static void Awake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g.inScene || !g.activeInHierarchy) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) Awake(m);
            foreach (var c in g.transform.children.ToList()) AwakeTree(c.gameObject);
        }

        /// <summary>Copies a whole hierarchy: public fields as Unity copies serialized ones, then Awake.</summary>
        internal static GameObject Clone(GameObject original, (Vector3 position, Quaternion rotation)? pose)
        {
            var copy = Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = pose?.position ?? original.transform.position;
            copy.transform.rotation = pose?.rotation ?? original.transform.rotation;
            AwakeTree(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.CopyPose(original.transform);
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var v = f.GetValue(c);
                    // References are copied as they are, so a field that points into the prefab's
                    // own hierarchy still points at the prefab. Unity redirects such references to
                    // the copy and also copies private serialized fields, which this stub skips.
                    f.SetValue(n, v is Array a ? a.Clone() : v);
                }
                n.Attach(copy);
            }
            foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
        }

        static bool Step(Routine r)
        {
            if (!r.body.MoveNext()) return false;
            r.frame = frame;
            r.wake = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            return true;
        }

        /// <summary>Runs one frame of 0.02 s.</summary>
        public static void Frame()
        {
            frame++;
            var live = All<MonoBehaviour>();
            foreach (var m in live.Where(m => m.awoken && !m.started).ToList())
            {
                if (!Alive(m)) continue;
                m.started = true;
                if (Call(m, "Start") is IEnumerator e) StartCoroutine(m, e);
            }
            // As in Unity, a component gets its updates only after its Start.
            live.RemoveAll(m => !m.started);
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on its own fixed
            // step, zero or more times per frame.
            foreach (var m in live) if (Alive(m)) Call(m, "FixedUpdate");
            foreach (var b in All<Rigidbody>()) b.Step(Time.deltaTime);
            Mouse();
            foreach (var m in live) if (Alive(m)) Call(m, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.inScene) { routines.Remove(r); continue; }
                // A routine whose owner is inactive only waits and resumes once the owner is
                // active again, unlike Unity, which stops a behaviour's coroutines when its
                // GameObject is deactivated.
                if (!Alive(r.owner) || r.frame >= frame || Time.time + 1e-4f < r.wake) continue;
                if (!Step(r)) routines.Remove(r);
            }
            GUI.BeginFrame();
            foreach (var m in live) if (Alive(m)) { GUI.matrix = Matrix4x4.identity; Call(m, "OnGUI"); }
            foreach (var d in doomed.Where(d => d.time <= Time.time + 1e-4f).ToList())
            {
                doomed.Remove(d);
                // Only GameObjects are removed; a Destroy on a component leaves the list with no
                // effect, unlike Unity, which removes that component.
                if (d.obj is GameObject g) Remove(g);
            }
            wasHeld = Input.mouseHeld;
            Input.EndFrame();
        }

        static void Remove(GameObject g)
        {
            g.transform.parent?.children.Remove(g.transform);
            foreach (var x in Tree(g))
            {
                x.destroyed = true;
                foreach (var c in x.components) c.destroyed = true;
                objects.Remove(x);
            }
        }

        internal static bool MouseDown => Input.mouseHeld && !wasHeld;
        internal static bool MouseUp => !Input.mouseHeld && wasHeld;

        static GameObject Pick()
        {
            var cam = Camera.main;
            if (cam == null || !cam.PixelRect.Contains(Input.mousePosition)) return null;
            var (origin, dir) = cam.ScreenPointToRay(Input.mousePosition);
            return Physics.Hits(origin, dir, float.PositiveInfinity).OrderBy(h => h.distance).FirstOrDefault().collider?.gameObject;
        }

        static void Send(GameObject g, string method)
        {
            if (g == null || !g.activeInHierarchy) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) Call(m, method);
        }

        static void Mouse()
        {
            if (MouseDown) { GUI.pressAt = GUI.MouseNow; mouseTarget = Pick(); Send(mouseTarget, "OnMouseDown"); }
            else if (Input.mouseHeld) Send(mouseTarget, "OnMouseDrag");
            if (MouseUp && mouseTarget != null)
            {
                Send(mouseTarget, "OnMouseUp");
                if (Pick() == mouseTarget) Send(mouseTarget, "OnMouseUpAsButton");
                mouseTarget = null;
            }
        }
    }
}
