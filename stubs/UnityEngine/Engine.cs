// Stand-in for the Unity engine's player loop, scene loading, time, input, application, screen,
// cursor and log. Not Unity: the start (Player/) drives the frames and sets the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: the start registers scenes and runs frames.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool building, quit;
        internal static string activeScene = "", pendingScene;
        internal static long frame;
        internal static double time;
        internal const float deltaTime = 0.02f;

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.Log("Exception in " + key.Item1.Name + "." + message + ": " + e.InnerException); }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        // Awake and OnEnable down a tree that has just become active.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components)
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled)
                {
                    Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Debug.Log("Exception in coroutine: " + e); return; }
            co.resumeFrame = frame + 1;
            co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds - 1e-6 : 0;
        }

        internal static void LoadScene(string name)
        {
            foreach (var root in roots.ToArray())
                if (!kept.Contains(root)) Destroy(root);
            activeScene = name;
            building = true;
            int first = roots.Count;
            try { scenes[name](); }
            finally { building = false; }
            foreach (var root in roots.GetRange(first, roots.Count - first)) Activate(root);
            DestroyPending();
        }

        static void Destroy(GameObject go)
        {
            if (go.destroyed) return;
            Deactivate(go);
            go.transform.SetParent(null);
            Kill(go);
        }

        static void Kill(GameObject go)
        {
            foreach (var child in go.transform.children) Kill(child.gameObject);
            roots.Remove(go);
            kept.Remove(go);
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    behaviours.Remove(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var all = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var go in all) Destroy(go);
            }
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>One frame: time, Starts, FixedUpdate, Update, coroutines, destroys, scene load.</summary>
        internal static void Frame()
        {
            frame++;
            time += deltaTime;
            foreach (var mb in behaviours.ToArray())
                if (Live(mb) && mb.awoken && !mb.started) { mb.started = true; Send(mb, "Start"); }
            // FixedUpdate is sent exactly once per frame here, unlike Unity, which calls it zero
            // or more times per frame to keep a fixed physics step.
            foreach (var message in new[] { "FixedUpdate", "Update" })
                foreach (var mb in behaviours.ToArray())
                    if (Live(mb) && mb.started) Send(mb, message);
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.resumeFrame <= frame && co.resumeAt <= time && co.owner.gameObject.activeInHierarchy) Step(co);
            coroutines.RemoveAll(c => c.done);
            DestroyPending();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            Input.EndFrame();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here, unlike Unity, where deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Engine.deltaTime;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static float scroll;

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Axes other than the scroll wheel read 0 here, unlike Unity, which reads the axis set up
        /// in its input settings.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scroll : 0;

        internal static void Press(KeyCode key) { down.Add(key); held.Add(key); }
        internal static void Release(KeyCode key) { held.Remove(key); up.Add(key); }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            scroll = 0;
        }
    }

    public enum KeyCode { Space, Return, Escape, Keypad0, Mouse0, Mouse1, Mouse2 }

    public static class Application
    {
        static string Setting(string variable, string fallback) => Environment.GetEnvironmentVariable(variable) is string s && s.Length > 0 ? s : fallback;

        // The checkout's src/ folder, found above the running program.
        static string SourceFolder()
        {
            for (var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (System.IO.File.Exists(System.IO.Path.Combine(dir.FullName, "src", "Game.csproj"))) return System.IO.Path.Combine(dir.FullName, "src");
            return AppContext.BaseDirectory;
        }

        public static string dataPath => Setting("GAME_DATA_PATH", SourceFolder());

        public static string persistentDataPath =>
            Setting("GAME_PERSISTENT_DATA_PATH", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".colour-by-numbers"));

        public static void Quit()
        {
            foreach (var mb in Engine.behaviours.ToArray()) Engine.Send(mb, "OnApplicationQuit");
            Engine.quit = true;
        }
    }

    /// <summary>Like the engine's player, remembers the window mode from one run to the next.</summary>
    public static class Screen
    {
        static string File => System.IO.Path.Combine(Application.persistentDataPath, "Screen.txt");
        static bool? full;

        public static bool fullScreen
        {
            get => full ??= !System.IO.File.Exists(File) || System.IO.File.ReadAllText(File) != "windowed";
            set
            {
                full = value;
                System.IO.Directory.CreateDirectory(Application.persistentDataPath);
                System.IO.File.WriteAllText(File, value ? "full screen" : "windowed");
            }
        }

        /// <summary>
        /// Fixed at 1920 by 1080 here, unlike Unity, which reports the current window or screen
        /// resolution.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        internal static Texture2D current;

        /// <summary>
        /// The hotspot and mode are ignored here, whereas Unity applies them.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => current = texture;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Loads a file:/// address at once; a coroutine that yields it resumes next frame.</summary>
    public sealed class WWW
    {
        public Texture2D texture { get; }

        public WWW(string url)
        {
            texture = new Texture2D(2, 2);
            texture.LoadImage(System.IO.File.ReadAllBytes(url.Substring("file:///".Length)));
        }

        // The file is read whole at once, so there is nothing left to release.
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Returns nothing here, unlike Unity, which returns an AsyncOperation; the load happens
        /// near the end of a Frame call.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
