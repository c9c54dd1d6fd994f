// Stands in for the Unity player loop: the host's API to run frames, feed input and load scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<Touch> touches = new List<Touch>();
        static readonly List<KeyCode> keys = new List<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static string load;
        internal static bool additive;
        static long stamp;
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-host-data");

        internal static event Action Resetting, Quitting, TriggerStep, AnimationStep;
        internal static void RaiseQuitting() => Quitting?.Invoke();
        internal static IEnumerable<GameObject> AllObjects => objects.ToArray();

        public static bool Quitted { get; internal set; }
        public static string DataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void Touch(Vector2 screenPos) { lock (touches) touches.Add(new Touch { position = screenPos, phase = TouchPhase.Began }); }
        public static void Key(KeyCode key) { lock (keys) keys.Add(key); }
        public static void Post(Action action) { lock (posted) posted.Add(action); }

        /// <summary>
        /// A frame in this stub runs posted actions, TriggerStep, Start, Update, the coroutines
        /// waiting on null or WaitForSeconds, AnimationStep and the end-of-frame coroutines. After
        /// that it performs queued destroys and a pending scene load. Unlike Unity's player loop,
        /// it never calls FixedUpdate or LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.real += deltaTime;
            lock (touches) { Input.current = touches.ToArray(); touches.Clear(); }
            lock (keys) { Input.keys.UnionWith(keys); keys.Clear(); }
            Action[] acts;
            lock (posted) { acts = posted.ToArray(); posted.Clear(); }
            foreach (var a in acts) Guard(a);
            if (TriggerStep != null) Guard(TriggerStep);
            var comps = objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).ToArray();
            foreach (var c in comps) if (c.live && !c.started && !c.destroyed) { c.started = true; Call(c, "Start"); }
            foreach (var c in comps) if (c.live && c.started && !c.destroyed) Call(c, "Update");
            RunRoutines(false);
            if (AnimationStep != null) Guard(AnimationStep);
            RunRoutines(true);
            while (destroys.Count > 0)
            {
                var list = destroys.ToArray();
                destroys.Clear();
                foreach (var o in list) o.DestroyNow();
            }
            if (load != null)
            {
                string name = load;
                load = null;
                if (!additive) foreach (var g in objects.ToArray()) if (g.transform.parentT == null && !g.keep) g.DestroyNow();
                if (scenes.TryGetValue(name, out var build)) Guard(build);
                else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            }
            Input.current = new Touch[0];
            Input.keys.Clear();
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); destroys.Clear(); routines.Clear(); scenes.Clear();
            lock (posted) posted.Clear();
            lock (touches) touches.Clear();
            lock (keys) keys.Clear();
            Input.current = new Touch[0];
            Input.keys.Clear();
            load = null;
            Time.now = Time.real = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Quitted = false;
            Application.platform = RuntimePlatform.Android;
            Resetting?.Invoke();
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogError(e); }
        }

        static MethodInfo[] Find(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var found)) return found;
                found = new MethodInfo[0];
                for (var t = type; t != null && t != typeof(Component) && found.Length == 0; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters).ToArray();
                return methods[(type, name)] = found;
            }
        }

        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            var ms = Find(c.GetType(), name);
            if (ms.Length == 0) return false;
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (Exception e) { Debug.LogError(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { c.done = true; return; }
            c.frame = Time.frameCount;
            c.stamp = ++stamp;
            if (c.routine.Current is WaitForSeconds w) c.until = Time.now + w.seconds;
        }

        static void RunRoutines(bool endOfFrame)
        {
            long start = stamp;
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                var y = c.routine.Current;
                if ((y is WaitForEndOfFrame) != endOfFrame || c.stamp > start) continue;
                if (!endOfFrame && (c.frame >= Time.frameCount || y is WaitForSeconds && Time.now < c.until - 1e-6 || y is Coroutine sub && !sub.done)) continue;
                Step(c);
            }
            routines.RemoveAll(c => c.done);
        }
    }
}
