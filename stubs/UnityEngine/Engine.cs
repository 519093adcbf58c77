// Stand-in for UnityEngine (Unity engine API): the player loop, script lifecycle, coroutines and the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested;
        public static Func<string, GameObject> PrefabBuilder;
        public static Action<string> SceneBuilder;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static int buildingAssets, suspended;
        internal static bool inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation { public MonoBehaviour mb; public string method; public double at; }

        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            buildingAssets = suspended = 0;
            inFrame = false;
            Time.ResetClock();
            Input.ResetState();
            Resources.ClearCache();
            SceneManager.ResetState();
            Application.persistentDataPath = persistentDataPath;
            Application.isQuitRequested = false;
            Application.targetFrameRate = 30;
            QuitRequested = false;
            PlayerPrefs.Load();
        }

        public static T[] FindAll<T>() where T : Component => LiveObjects(typeof(T), true).ConvertAll(o => (T)(object)o).ToArray();

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Invoke(mb, "OnApplicationPause", paused, false);
        }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "OnApplicationQuit");
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                Input.BeginFrame();
                Time.BeginFrame();
                RunStarts();
                // Unity runs FixedUpdate on its own fixed timestep, so it can run zero or several
                // times in one frame. Here it runs exactly once per frame while timeScale is above
                // zero, and WaitForFixedUpdate coroutines resume right after it.
                if (Time.timeScale > 0)
                {
                    ForEachActive(mb => Call(mb, "FixedUpdate"));
                    StepCoroutines(c => c.waitFor is WaitForFixedUpdate);
                }
                RunStarts();
                ForEachActive(mb => Call(mb, "Update"));
                RunInvokes();
                StepCoroutines(c => !(c.waitFor is WaitForEndOfFrame || c.waitFor is WaitForFixedUpdate));
                ForEachActive(mb => Call(mb, "LateUpdate"));
                StepCoroutines(c => c.waitFor is WaitForEndOfFrame);
                foreach (var d in destroyQueue.ToArray())
                    if (d.at <= Time.timeAsDouble) { destroyQueue.Remove(d); DestroyNow(d.obj); }
                coroutines.RemoveAll(c => c.done);
                SceneManager.EndOfFrame();
            }
            finally
            {
                inFrame = false;
                Time.EndFrame();
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && !mb.destroyed && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        static void ForEachActive(Action<MonoBehaviour> a)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) a(mb);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > Time.timeAsDouble || !invokes.Contains(i)) continue;
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                invokes.Remove(i);
                Invoke(i.mb, i.method, null, false);
            }
        }

        // ---- lifecycle ----

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (suspended == 0 && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) SetEnabled(mb, true);
        }

        internal static void SetEnabled(MonoBehaviour mb, bool on)
        {
            if (mb.onEnabled == on) return;
            mb.onEnabled = on;
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        // Transforms under go (go included) whose own active flags are all set from go down.
        static IEnumerable<Transform> ActiveWalk(Transform t, bool self)
        {
            if (!self && !t.gameObject.activeSelfFlag) yield break;
            yield return t;
            foreach (Transform c in t.children.ToArray())
                foreach (Transform d in ActiveWalk(c, false)) yield return d;
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0) return;
            foreach (Transform t in ActiveWalk(go.transform, true))
                foreach (Component c in t.gameObject.Alive())
                    if (c is MonoBehaviour mb && t.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform t in ActiveWalk(go.transform, true))
                foreach (Component c in t.gameObject.Alive())
                    if (c is MonoBehaviour mb)
                    {
                        foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                        SetEnabled(mb, false);
                    }
        }

        // After a builder made objects with the lifecycle held, wake what is active (Awake then OnEnable per script).
        internal static void WakeTree(GameObject go)
        {
            if (go.isLive && go.activeInHierarchy) Activate(go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.isLive && go.activeInHierarchy) Deactivate(go);
                List<Transform> all = new List<Transform>(go.transform.Walk());
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.Alive())
                        if (c is MonoBehaviour mb && mb.awoken && go.isLive) Call(mb, "OnDestroy");
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.components) Forget(c);
                    t.gameObject.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                if (c is MonoBehaviour mb && c.gameObject.isLive && mb.awoken)
                {
                    SetEnabled(mb, false);
                    Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.mb == mb);
                foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
            }
        }

        internal static List<Object> LiveObjects(Type type, bool includeInactive)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject root in roots.ToArray())
                if (!root.destroyed)
                    foreach (Transform t in root.transform.Walk())
                    {
                        GameObject g = t.gameObject;
                        if (!includeInactive && !g.activeInHierarchy) continue;
                        if (type.IsInstanceOfType(g)) r.Add(g);
                        foreach (Component c in g.Alive())
                            if (type.IsInstanceOfType(c)) r.Add(c);
                    }
            return r;
        }

        // ---- calls by name ----

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name) => Invoke(mb, name, null, false);

        // Calls a method by name on a component; an IEnumerator result starts as a coroutine unless asked for it.
        internal static object Invoke(Component target, string name, object arg, bool wantEnumerator)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            object result;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
            if (!wantEnumerator && result is IEnumerator en && target is MonoBehaviour mb) { StartCoroutine(mb, en); return null; }
            return result;
        }

        internal static bool SendTo(GameObject go, string name, object arg)
        {
            bool any = false;
            if (!go.isLive || !go.activeInHierarchy) return false;
            foreach (Component c in go.Alive())
                if (c is MonoBehaviour && Find(c.GetType(), name) != null)
                {
                    any = true;
                    Invoke(c, name, arg, false);
                }
            return any;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.gameObject == null || !mb.gameObject.isLive || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.owner.destroyed) return false;
            if (c.readyFrame > Time.frameCount) return false;
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= c.waitUntil - 1e-6;
                case Coroutine o: return o.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        static void StepCoroutines(Predicate<Coroutine> phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (phase(c) && Ready(c)) Step(c);
        }

        static void Step(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                c.waitFor = y;
                c.readyFrame = Time.frameCount + (y is WaitForEndOfFrame ? 0 : 1);
                if (y is WaitForSeconds ws) c.waitUntil = Time.timeAsDouble + ws.seconds;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { c.stack.Push(inner); c.waitFor = null; continue; }
                return;
            }
            c.done = true;
        }
    }
}
