// Stand-in for UnityEngine (Unity engine API): the player loop that calls Unity's messages, coroutines, Invoke, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Steps the game as Unity's player loop does; the host and the tests drive it.</summary>
    public static class PlayerLoop
    {
        sealed class InvokeEntry { public MonoBehaviour mb; public string method; public float at; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static bool inFrame;
        internal static string pendingScene;
        /// <summary>Exceptions thrown by game code inside the loop (Unity logs and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Seconds(float s) => Frames(Mathf.Max(1, Mathf.CeilToInt(s / Time.deltaTime - 1e-3f)));

        public static void Frame()
        {
            inFrame = true;
            Time.Advance();
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Guard(() => { if (Messages.Call(mb, "Start", null, out _) is IEnumerator e) mb.StartCoroutine(e); });
                }
            // Physics steps once per frame here and FixedUpdate is never sent, unlike Unity, which
            // calls FixedUpdate on its fixed timestep, zero or more times per frame.
            Physics.Step();
            Call("Update");
            StepRoutines(false);
            foreach (InvokeEntry inv in invokes.ToArray())
            {
                if (!inv.mb) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-4f < inv.at || !invokes.Remove(inv)) continue;
                // If the method name doesn't exist, this stub skips it silently, where Unity logs
                // an error that the method couldn't be called.
                Guard(() => Messages.Call(inv.mb, inv.method, null, out _));
            }
            Call("LateUpdate");
            StepRoutines(true);
            foreach (var d in doomed.ToArray())
                if (d.at <= Time.time + 1e-4f) { doomed.Remove(d); DestroyNow(d.obj); }
            inFrame = false;
            if (pendingScene != null) SceneManagement.SceneManager.Apply();
        }

        /// <summary>Destroys every object (also DontDestroyOnLoad ones), drops pending work, resets Time, Input and Random.</summary>
        public static void Reset()
        {
            for (int i = 0; i < 3 && objects.Count > 0; i++)
                foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            pendingScene = null; inFrame = false;
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Resources.Clear();
            Physics.Reset();
        }

        internal static void Call(string message, bool startedOnly = true)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if ((mb.started || !startedOnly) && mb && mb.isActiveAndEnabled) Guard(() => Messages.Call(mb, message, null, out _));
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed).ToArray();

        internal static void Register(GameObject go)
        {
            if (go.isAsset || objects.Contains(go)) return;
            objects.Add(go);
            foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            if (asset) { objects.Remove(go); behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, go)); }
            else Register(go);
            foreach (Transform c in go.transform.children) SetAsset(c.gameObject, asset);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset || c is not MonoBehaviour mb) return;
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Guard(() => Messages.Call(mb, "Awake", null, out _)); }
            if (mb.enabled && !mb.onEnabled && mb && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Guard(() => Messages.Call(mb, "OnEnable", null, out _));
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Guard(() => Messages.Call(mb, "OnDisable", null, out _));
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (now && g.activeInHierarchy) Wake(mb);
                        else if (!now)
                        {
                            Sleep(mb);
                            foreach (Coroutine r in routines.Where(r => ReferenceEquals(r.owner, mb)).ToArray()) { r.Stop(); routines.Remove(r); }
                        }
                    }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour mb || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb); else Sleep(mb);
        }

        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
            return list;
        }

        internal static void MarkDestroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of " + comp.name); return; }
                if (comp is MonoBehaviour mb) Finish(mb);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            if (obj is not GameObject go) { obj.destroyed = true; return; }
            List<GameObject> tree = Subtree(go);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Finish(mb);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        static void Finish(MonoBehaviour mb)
        {
            Sleep(mb);
            if (mb.awoken && !mb.destroyed) Guard(() => Messages.Call(mb, "OnDestroy", null, out _));
            mb.destroyed = true;
            behaviours.Remove(mb);
            routines.RemoveAll(r => { if (ReferenceEquals(r.owner, mb)) r.Stop(); return r.done; });
            invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time.time + time });

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine(mb, routine);
            if (routine == null || !mb.gameObject.activeInHierarchy)
            {
                if (routine != null) Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                co.Stop();
                return co;
            }
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done || !co.owner) { routines.Remove(co); continue; }
                object w = co.waitFor;
                bool ready = w switch
                {
                    WaitForEndOfFrame => endOfFrame,
                    WaitForSeconds => !endOfFrame && Time.time + 1e-4f >= co.resumeAt,
                    Coroutine child => child.done,
                    _ => !endOfFrame && Time.frameCount > co.yieldFrame
                };
                if (ready) Advance(co);
            }
        }

        /// <summary>Runs a coroutine up to its next yield.</summary>
        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; routines.Remove(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.Stop(); }
                if (co.done) { routines.Remove(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = cur;
                co.yieldFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
        }
    }

    /// <summary>Finds and calls Unity messages by name (private and inherited ones too).</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())));
            return cache[(type, name)] = list.ToArray();
        }

        /// <summary>Calls the method named <paramref name="name"/> on a component; null when it has none.</summary>
        internal static object Call(Component target, string name, object arg, out bool found)
        {
            found = false;
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? ps[0].ParameterType.IsValueType : !ps[0].ParameterType.IsInstanceOfType(arg))) continue;
                found = true;
                return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
            }
            return null;
        }

        internal static void Send(GameObject go, string name, object arg, bool broadcast, bool require = true)
        {
            bool any = false;
            Deliver(go, name, arg, broadcast, ref any);
            if (!any && require) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        static void Deliver(GameObject go, string name, object arg, bool broadcast, ref bool any)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb)
                {
                    bool f = false;
                    PlayerLoop.Guard(() => Call(mb, name, arg, out f));
                    any |= f;
                }
            if (broadcast)
                foreach (Transform t in go.transform.children.ToArray())
                    if (t.gameObject.activeInHierarchy) Deliver(t.gameObject, name, arg, true, ref any);
        }
    }
}
