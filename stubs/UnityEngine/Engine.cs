// A stand-in for the Unity engine: the frame loop the host drives, scene loading, Time and AudioSettings.dspTime.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        internal static readonly List<(MonoBehaviour target, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int seq;
        internal static double now;
        internal static Scene activeScene = new Scene("", -1);
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        internal static int? pendingScene;

        public static bool QuitRequested;

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        // A prefab asset: not updated, not found, survives loads; Instantiate makes live copies.
        public static void MarkPrefab(GameObject go) => Transition(go.Hierarchy(), () => go.asset = true);

        public static void LoadSceneNow(int buildIndex)
        {
            Scene old = activeScene;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep && !go.asset)
                {
                    DestroyNow(go);
                }
            }
            activeScene = new Scene(scenes[buildIndex].name, buildIndex);
            scenes[buildIndex].build();
            SceneManager.Changed(old, activeScene);
            // What the new scene's Awake destroyed is gone before its first Start, as in Unity.
            DestroyDue();
        }

        static void DestroyDue()
        {
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].due <= now)
                {
                    Object o = doomed[i].obj;
                    doomed.RemoveAt(i--);
                    DestroyNow(o);
                }
            }
        }

        public static void Step(float dt)
        {
            Input.Advance();
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            Time.frameCount++;
            AudioSettings.dspTime += dt;

            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in Live())
                {
                    if (!c.started && c.On)
                    {
                        c.started = any = true;
                        Send(c, "Start");
                    }
                }
            }
            if (Time.deltaTime > 0)
            {
                // Unity runs FixedUpdate and physics at a fixed timestep, possibly several times
                // or not at all in one frame. Here each runs exactly once per frame whose
                // deltaTime is nonzero, and scripts read that frame's deltaTime.
                Broadcast("FixedUpdate");
                Physics.Simulate();
            }
            Broadcast("Update");

            var due = invokes.Where(i => i.due <= now).OrderBy(i => i.due).ToList();
            foreach (var call in due)
            {
                int i = invokes.FindIndex(x => ReferenceEquals(x.target, call.target) && x.name == call.name && x.due == call.due);
                if (i >= 0)
                {
                    invokes.RemoveAt(i);
                    Send(call.target, call.name);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Due)
                {
                    co.Run();
                }
            }

            // Animators and agents stand still while time is stopped.
            if (Time.deltaTime > 0)
            {
                foreach (Animator a in Object.FindObjectsOfType<Animator>())
                {
                    if (a.isActiveAndEnabled)
                    {
                        // Unity calls OnAnimatorMove after evaluating animation. This stub
                        // evaluates nothing, so deltaPosition is whatever the host set, and every
                        // active, enabled Animator's object gets the message each frame while time
                        // runs.
                        Message(a.gameObject, "OnAnimatorMove", null);
                    }
                }
                foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
                {
                    if (agent.isActiveAndEnabled)
                    {
                        agent.EngineMove(Time.deltaTime);
                    }
                }
            }
            Broadcast("LateUpdate");
            AudioSource.EngineStep(dt);
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            {
                if (cam.enabled)
                {
                    // No rendering happens between these two messages, whereas in Unity the camera
                    // draws the scene between them.
                    Message(cam.gameObject, "OnPreRender", null);
                    Message(cam.gameObject, "OnPostRender", null);
                }
            }
            GUI.DrawnLabels.Clear();
            Broadcast("OnGUI");

            DestroyDue();
            if (pendingScene is int index)
            {
                pendingScene = null;
                LoadSceneNow(index);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.comps.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            coroutines.Clear();
            scenes.Clear();
            pendingScene = null;
            activeScene = new Scene("", -1);
            SceneManager.ClearHandlers();
            now = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            AudioSettings.dspTime = 0;
            Input.Clear();
            PlayerPrefs.DeleteAll();
            QuitRequested = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Screen.SetResolution(1920, 1080, true);
            GUI.DrawnLabels.Clear();
            Physics.Clear();
            EngineResetExtras.Run();
        }

        // Live components, lower DefaultExecutionOrder first, then creation order.
        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.comps.FindAll(c => c.On));
                }
            }
            list.Sort((a, b) => (Order(a.GetType()), a.seq).CompareTo((Order(b.GetType()), b.seq)));
            return list;
        }

        static int Order(Type t)
        {
            if (!orders.TryGetValue(t, out int order))
            {
                var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                orders[t] = order = attr?.order ?? 0;
            }
            return order;
        }

        static void Broadcast(string message)
        {
            foreach (Component c in Live())
            {
                if (c.started && c.On)
                {
                    Send(c, message);
                }
            }
        }

        // Sends to every component of the object; tells whether any had the method.
        internal static bool Message(GameObject go, string message, object arg)
        {
            bool any = false;
            foreach (Component c in go.comps.ToArray())
            {
                any |= Send(c, message, arg);
            }
            return any;
        }

        // Calls the method of that name (any access) taking the argument or nothing; exceptions are logged.
        internal static bool Send(Component c, string message, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), message, arg?.GetType());
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        static MethodInfo Find(Type type, string name, Type arg)
        {
            if (methods.TryGetValue((type, name, arg), out MethodInfo found))
            {
                return found;
            }
            MethodInfo none = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.Name == name ? m.GetParameters() : null;
                    if (ps?.Length == 1 && arg != null && ps[0].ParameterType.IsAssignableFrom(arg))
                    {
                        found = m;
                    }
                    else if (ps?.Length == 0)
                    {
                        none ??= m;
                    }
                }
            }
            return methods[(type, name, arg)] = found ?? none;
        }

        // Applies a change of activity and sends Awake, OnEnable and OnDisable to the components it affects.
        internal static void Transition(List<Component> comps, Action change)
        {
            var was = comps.ConvertAll(c => c.On);
            var wasActive = comps.ConvertAll(c => c.go != null && c.go.activeInHierarchy);
            change();
            for (int i = 0; i < comps.Count; i++)
            {
                Component c = comps[i];
                bool active = c.go != null && c.go.activeInHierarchy;
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                if (!was[i] && c.On)
                {
                    Send(c, "OnEnable");
                }
                else if (was[i] && !c.On)
                {
                    Send(c, "OnDisable");
                }
                if (wasActive[i] && !active)
                {
                    coroutines.FindAll(co => ReferenceEquals(co.owner, c)).ForEach(co => co.Stop());
                }
            }
        }

        static void DestroyNow(Object o)
        {
            if (o == null)
            {
                return;
            }
            if (o is GameObject go)
            {
                List<Component> comps = go.Hierarchy();
                comps.FindAll(c => c.On).ForEach(c => Send(c, "OnDisable"));
                comps.FindAll(c => c.awoken).ForEach(c => Send(c, "OnDestroy"));
                go.transform.AttachRaw(null);
                foreach (Component c in comps)
                {
                    Kill(c);
                    if (c is Transform)
                    {
                        c.go.destroyed = true;
                        objects.Remove(c.go);
                    }
                }
            }
            else if (o is Component c)
            {
                if (c.On)
                {
                    Send(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.go.comps.Remove(c);
                Kill(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            coroutines.FindAll(co => ReferenceEquals(co.owner, c)).ForEach(co => co.Stop());
            invokes.RemoveAll(i => ReferenceEquals(i.target, c));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Set once per Step to the host's dt times timeScale, with no cap such as Unity's
        /// maximumDeltaTime applies.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)EngineLoop.now;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Advances only when the host calls Step, by the unscaled frame time and before any script
        /// runs that frame. In Unity it follows the audio hardware clock.
        /// </summary>
        public static double dspTime { get; internal set; }
    }
}
