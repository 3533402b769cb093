// The stand-in engine's own host interface (no Unity counterpart): the program that plays the game registers
// and loads scenes, keeps prefabs and Resources assets, sets a frame's input and advances frames. The frame
// runs the scripts as the engine does: Start, FixedUpdate steps with physics, Update, coroutines, animators, OnGUI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs the scene for the program that plays the game.</summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<string> pendingLoads = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int assetDepth;
        internal static int loading;
        private static double time, fixedTime;

        /// <summary>Seconds of real time one frame takes.</summary>
        public static float frameTime = 0.02f;

        /// <summary>What Debug.isDebugBuild answers.</summary>
        public static bool debugBuild;

        /// <summary>The active objects of the scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> sceneObjects { get { return scene.Where(delegate (GameObject go) { return go.activeInHierarchy; }).ToArray(); } }

        /// <summary>Registers the builder of a scene: it makes the scene's objects, as the scene file would hold them.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Clears the old scene, then builds and starts this one.</summary>
        public static void LoadScene(string name)
        {
            ClearScene();
            Build(name);
        }

        private static void ClearScene()
        {
            foreach (var go in scene.Where(delegate (GameObject go) { return go.transform.parent == null; }).ToArray()) DestroyGameObject(go);
            scene.Clear();
            coroutines.Clear();
            pendingLoads.Clear();
        }

        private static void Build(string name)
        {
            int first = scene.Count;
            loading++;
            try { scenes[name](); }
            finally { loading--; }
            foreach (var go in scene.Skip(first).Where(delegate (GameObject go) { return go.transform.parent == null; }).ToArray())
                if (go.activeInHierarchy) ActivateTree(go);
        }

        /// <summary>Makes an asset outside the scene: no lifecycle calls, not found by FindObjectOfType or raycasts.</summary>
        public static T Prefab<T>(Func<T> build) where T : Object
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        /// <summary>Registers an asset for Resources.Load.</summary>
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>Names a layer.</summary>
        public static void DefineLayer(int index, string name) { LayerMask.names[index] = name; }

        /// <summary>The next frame presses the mouse button (or a finger) at this screen point.</summary>
        public static void MouseDown(Vector2 position)
        {
            Input.mousePosition = position;
            Input.mouseDown = Input.mouseHeld = true;
        }

        /// <summary>The next frame releases the mouse button.</summary>
        public static void MouseUp()
        {
            Input.mouseUp = true;
            Input.mouseHeld = false;
        }

        /// <summary>The next frame releases this key.</summary>
        public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

        /// <summary>The touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

        /// <summary>A fresh engine: no scene, time at 0, no saved prefs, assets or input.</summary>
        public static void Reset()
        {
            ClearScene();
            time = fixedTime = 0;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            System.IO.File.Delete(PlayerPrefs.path);
            PlayerPrefs.values = null;
            resources.Clear();
            debugBuild = false;
            Input.Clear();
            Input.mouseHeld = false;
        }

        /// <summary>Advances frames until this many seconds of real time have passed.</summary>
        public static void Advance(float seconds)
        {
            for (float end = Time.realtimeSinceStartup + seconds - frameTime / 2; Time.realtimeSinceStartup < end; ) Frame();
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            foreach (var name in pendingLoads.ToArray())
            {
                Build(name);
                pendingLoads.Remove(name);
            }
            Time.realtimeSinceStartup += frameTime;
            double target = time + frameTime * Time.timeScale;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= target + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.time = (float)fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                foreach (var body in Components<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            }
            time = target;
            Time.time = (float)time;
            Time.deltaTime = frameTime * Time.timeScale;
            SendAll("Update");
            foreach (var co in coroutines.ToArray())
            {
                if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) co.done = true;
                if (!co.done && Ready(co)) Resume(co);
            }
            coroutines.RemoveAll(delegate (Coroutine coroutine) { return coroutine.done; });
            foreach (var animator in Components<Animator>()) animator.Advance(Time.deltaTime);
            SendAll("OnGUI");
            Input.Clear();
        }

        internal static IEnumerable<T> Components<T>()
        {
            return scene.ToArray().Where(delegate (GameObject go) { return go.activeInHierarchy; }).SelectMany(delegate (GameObject go) { return go.components.OfType<T>().ToArray(); });
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            foreach (var mb in Components<MonoBehaviour>())
                if (!mb.started && Runs(mb)) Start(mb);
        }

        private static void Start(MonoBehaviour mb)
        {
            mb.started = true;
            Send(mb, "Start");
        }

        private static void SendAll(string message)
        {
            foreach (var mb in Components<MonoBehaviour>())
            {
                if (!Runs(mb) || Method(mb.GetType(), message) == null) continue;
                if (!mb.started) Start(mb);
                if (Runs(mb)) Send(mb, message);
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a method by name on a script, as the engine and animation events do; a throw is logged.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            var method = Method(mb.GetType(), message);
            if (method == null) return;
            try { method.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (loading > 0) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) ActivateTree(go);
            else if (wasActive && !now) DeactivateTree(go);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (go.activeInHierarchy && !mb.destroyed) Awaken(mb);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (var animator in go.components.OfType<Animator>()) animator.Rewind();
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) DeactivateTree(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            DestroyTree(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            scene.Remove(go);
        }

        /// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
        internal static void Resume(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            co.waitFor = co.routine.Current;
            if (co.waitFor is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
        }

        private static bool Ready(Coroutine co)
        {
            if (co.waitFor is WaitForSeconds)
                return Time.time >= co.resumeAt;
            if (co.waitFor is WWW www)
                www.Wait();
            return true;
        }
    }
}
