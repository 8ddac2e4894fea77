// A stand-in for the Unity engine: objects, game objects, components, scripts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.objName : objName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.objName = value;
                }
                else
                {
                    objName = value;
                }
            }
        }

        // As in Unity, a destroyed object compares equal to null and converts to false.
        static bool Dead(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineLoop.doomed.Add((obj, EngineLoop.now + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity applies DontDestroyOnLoad only to root objects and warns otherwise. This stub
            // marks the root of the given object's hierarchy instead, so the whole tree survives
            // loads.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>()
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : default;
        }

        // Components of type T (class or interface) on active objects; prefab assets are inactive.
        public static T[] FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.comps)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        // Copies the hierarchy and its components; references into the original point at the copies.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            EngineLoop.Transition(copy.Hierarchy(), () => copy.asset = false);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, asset = parent == null };
            go.SetActiveRaw(src.activeSelf);
            map[src] = go;
            foreach (Component c in src.comps)
            {
                if (c is Transform t)
                {
                    Transform nt = t.GetType() == typeof(Transform) ? go.transform : (Transform)go.AddComponent(t.GetType());
                    nt.localPosition = t.localPosition;
                    nt.localRotation = t.localRotation;
                    nt.AttachRaw(parent);
                    map[t] = nt;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (n is Behaviour b)
                {
                    b.en = ((Behaviour)c).en;
                }
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Engine components copy all their fields; scripts copy what Unity serializes.
        static void CopyFields(Component from, Component to, Dictionary<object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(all))
                {
                    // Unlike Unity, this also copies public fields marked NonSerialized and fields
                    // of types Unity cannot serialize. Reference values other than Objects and
                    // Object arrays, such as lists, are shared with the original rather than
                    // copied and remapped.
                    if (!f.IsInitOnly && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object v, Dictionary<object, Object> map)
        {
            if (v is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++)
                {
                    c.SetValue(Remap(c.GetValue(i), map), i);
                }
                return c;
            }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool asset, keep;
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineLoop.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value)
            {
                EngineLoop.Transition(Hierarchy(), () => active = value);
            }
        }

        internal void SetActiveRaw(bool value) => active = value;

        /// <summary>
        /// Unity's Find also accepts a slash-separated path, and FindGameObjectWithTag throws on an
        /// undefined tag. Here both compare whole strings, so a path matches nothing and an unknown
        /// tag gives null.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop.objects.Find(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.objects.Find(g => g.activeInHierarchy && g.tag == tag);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in r.types)
                {
                    if (GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A RectTransform takes the place of the plain Transform.
                var t = (Transform)Activator.CreateInstance(type, true);
                comps[comps.IndexOf(transform)] = t;
                t.go = this;
                t.seq = transform.seq;
                transform.HandOver(t);
                transform = t;
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            EngineLoop.Transition(new List<Component> { c }, () => Attach(c));
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            c.seq = EngineLoop.seq++;
            comps.Add(c);
        }

        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            foreach (Component c in Hierarchy())
            {
                if (c is T t && (includeInactive || c.go.activeInHierarchy))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy && t.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!EngineLoop.Message(this, methodName, null) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // This object's components and those of all its descendants, depth first.
        internal List<Component> Hierarchy()
        {
            var list = new List<Component>(comps);
            foreach (Transform child in transform.children)
            {
                list.AddRange(child.gameObject.Hierarchy());
            }
            return list;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal int seq;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }

        internal virtual bool Enabled => true;
        internal bool On => go != null && !destroyed && Enabled && go.activeInHierarchy;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool en = true;

        public bool enabled
        {
            get => en;
            set
            {
                if (en != value)
                {
                    EngineLoop.Transition(new List<Component> { this }, () => en = value);
                }
            }
        }

        public bool isActiveAndEnabled => On;
        internal override bool Enabled => en;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add((this, methodName, EngineLoop.now + time));
        }

        /// <summary>
        /// Unity refuses, with an error, to start a coroutine on an inactive object. This stub
        /// starts it anyway and runs it to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Run();
            return co;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int wakeFrame;
        double wakeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due => Time.frameCount >= wakeFrame && EngineLoop.now >= wakeTime;

        // Runs to the next yield: null waits a frame, WaitForSeconds waits scaled time.
        internal void Run()
        {
            try
            {
                if (routine.MoveNext())
                {
                    wakeFrame = Time.frameCount + 1;
                    // Unity waits on a yielded Coroutine until it finishes and honours its other
                    // yield instructions. Here any value other than WaitForSeconds, a nested
                    // Coroutine included, only waits one frame.
                    wakeTime = routine.Current is WaitForSeconds w ? EngineLoop.now + w.seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            Stop();
        }

        internal void Stop()
        {
            done = true;
            EngineLoop.coroutines.Remove(this);
        }
    }
}
