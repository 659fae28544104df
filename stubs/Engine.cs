// Engine stand-in: the host's frame loop, time, input, logging and the other static engine services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>(host) The part a scene and a player supply: frames, reset, prefabs, gizmo drawing.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTime;

        /// <summary>Unscaled seconds that one frame covers.</summary>
        public static float frameTime = 0.02f;
        public static int frameCount { get; private set; }

        /// <summary>Runs frames with the input that is held now.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            frameCount++;
            float dt = frameTime * Time.timeScale;
            Time.deltaTime = dt;
            Time.clock += dt;
            foreach (var mb in Scripts())
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            if (Time.timeScale > 0 && Time.fixedDeltaTime > 0)
            {
                fixedTime += dt;
                while (fixedTime >= Time.fixedDeltaTime - 1e-6)
                {
                    fixedTime -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    SendAll("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                Time.deltaTime = dt;
            }
            SendAll("Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (frameCount >= c.readyFrame && Time.clock >= c.wakeAt - 1e-6 && (c.until == null || c.until()))
                {
                    c.until = null;
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroys.Where(d => d.at <= Time.clock + 1e-6).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Scripts() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void SendAll(string message)
        {
            foreach (var mb in Scripts())
                if (Runs(mb) && mb.started) Send(mb, message);
        }

        /// <summary>Calls a script's message method by name, whatever its access; an exception is logged.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static void LogException(Exception e) => Debug.LogError($"{e.GetType().Name}: {e.Message}");

        /// <summary>Runs a coroutine up to its next yield and notes what it waits for.</summary>
        internal static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                LogException(e);
                return;
            }
            c.readyFrame = frameCount + 1;
            c.wakeAt = c.routine.Current is WaitForSeconds w ? Time.clock + w.seconds : 0;
            c.until = (c.routine.Current as WaitUntil)?.predicate;
        }

        /// <summary>Runs Awake (once) and OnEnable on the scripts of an object that has become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Wake(c);
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            Serialize(c);
            if (c is not MonoBehaviour mb) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        /// <summary>As the inspector does, gives empty serialized events and lists an instance.</summary>
        static void Serialize(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null &&
                    (f.FieldType == typeof(Events.UnityEvent) || typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.IsGenericType))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is not null) destroys.Add((obj, Time.clock + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (var part in go.components) part.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }

        /// <summary>(host) An asset: it gets no messages, no physics, and no lookup finds it.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            MakeAsset(go);
            return go;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform) MakeAsset(child.gameObject);
        }

        /// <summary>(host) Asks every live script to draw its gizmos, as the editor does.</summary>
        public static void DrawGizmos()
        {
            foreach (var mb in Scripts().Where(Runs))
                foreach (var message in new[] { "OnDrawGizmos", "OnDrawGizmosSelected" })
                {
                    Gizmos.color = Color.white;
                    Send(mb, message);
                }
        }

        /// <summary>(host) Clears the scene and the engine's static state between runs.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            coroutines.Clear();
            destroys.Clear();
            Physics.touching.Clear();
            frameCount = 0;
            fixedTime = 0;
            Time.clock = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            Input.EndFrame();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Screen.fullScreen = true;
            Application.quitRequested = false;
            SceneManagement.SceneManager.requestedScene = null;
            Gizmos.drawn.Clear();
            Debug.logs.Clear();
            Random.InitState(0);
        }

        internal static void QuitAll()
        {
            foreach (var mb in Scripts().Where(Runs)) Send(mb, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        internal static double clock;
        /// <summary>The frame's time times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float time => (float)clock;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>(host) The keys and buttons held from the coming frame on (Mouse0 is the left button).</summary>
        public static void Hold(params KeyCode[] keys)
        {
            held.Clear();
            held.UnionWith(keys);
        }

        /// <summary>(host) An axis value from the coming frame on.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>(host) Nothing held, every axis at 0.</summary>
        public static void Clear()
        {
            held.Clear();
            axes.Clear();
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>True only in the first frame the key is held.</summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);
    }

    public static class Debug
    {
        /// <summary>(host) Every line logged since the last reset.</summary>
        public static readonly List<string> logs = new List<string>();

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        static void Write(string level, object message)
        {
            logs.Add(level + message);
            Console.WriteLine(level + message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>(host) What was drawn, in what colour: the shape, its centre or start, its radius or ray.</summary>
        public static readonly List<(string shape, Color color, Vector3 position, float radius, Vector3 ray)> drawn =
            new List<(string, Color, Vector3, float, Vector3)>();

        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add(("WireSphere", color, center, radius, Vector3.zero));
        public static void DrawSphere(Vector3 center, float radius) => drawn.Add(("Sphere", color, center, radius, Vector3.zero));
        public static void DrawRay(Vector3 from, Vector3 direction) => drawn.Add(("Ray", color, from, 0f, direction));
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
    }

    public static class Application
    {
        /// <summary>(host) Set once the game has asked to quit; the host ends its run.</summary>
        public static bool quitRequested;

        public static void Quit()
        {
            Engine.QuitAll();
            quitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>(host) The scene last asked for, by build index or name; no scene files exist.</summary>
        public static string requestedScene;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex.ToString());

        public static void LoadScene(string sceneName)
        {
            requestedScene = sceneName;
            Debug.Log("LoadScene: " + sceneName);
        }
    }
}
