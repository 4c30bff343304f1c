// Stand-in for the Unity player's frame loop: object registry, lifecycle calls by reflection, coroutines, Invoke, Destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Host
    {
        // Every live scene object (DontDestroyOnLoad ones too): destroyed objects and prefabs leave it.
        static readonly List<GameObject> objects = new();
        static readonly List<MonoBehaviour> behaviours = new(), pending = new();
        static int deferDepth;
        static float fixedAccum;
        static bool started, inFrame;

        internal static void Register(GameObject g)
        {
            g.sceneHandle = active.handle;
            objects.Add(g);
        }

        internal static void MakeAsset(GameObject g)
        {
            g.isAsset = true;
            objects.Remove(g);
            foreach (var c in g.comps)
                if (c is MonoBehaviour b) { pending.Remove(b); behaviours.Remove(b); b.onEnabled = false; }
            foreach (var ch in g.transform.children) MakeAsset(ch.gameObject);
        }

        // Awake/OnEnable are held back while a scene builder or Instantiate fills fields, then run in order.
        sealed class DeferScope : IDisposable
        {
            public void Dispose()
            {
                if (--deferDepth > 0) return;
                while (pending.Count > 0)
                {
                    var list = pending.ToArray();
                    pending.Clear();
                    foreach (var b in list) Activate(b);
                }
            }
        }
        internal static IDisposable Defer() { deferDepth++; return new DeferScope(); }

        internal static void Activate(MonoBehaviour b)
        {
            // While a Defer scope is open, Awake and OnEnable wait until the outermost scope
            // closes, whereas Unity's AddComponent runs Awake on an active object before it
            // returns.
            if (deferDepth > 0) { if (!pending.Contains(b)) pending.Add(b); return; }
            if (!b.IsLive || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && !b.onEnabled && b.IsLive && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
        {
            if (stopCoroutines) StopCoroutines(b, c => true);
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool now)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b) { if (now) Activate(b); else Deactivate(b, true); }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.selfActive) ActiveChanged(ch.gameObject, now);
        }

        // Reflection: lifecycle and message methods by name, any access, declared on the class or a base class.
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (var bt = t; bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                list.AddRange(bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
            return methods[(t, name)] = list.ToArray();
        }

        static object Call(MonoBehaviour b, string name)
        {
            var m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            var r = Invoke(b, m, null);
            if (r is IEnumerator e && name == "Start") StartCoroutine(b, e);
            return r;
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // SendMessage to one behaviour: calls the method by name if it has one; returns false if none.
        internal static bool CallMessage(MonoBehaviour b, string name, object value)
        {
            var ms = Methods(b.GetType(), name);
            if (ms.Length == 0) return false;
            CallMethod(b, name, value);
            return true;
        }

        // Calls a script method by name with 0 or 1 argument (a null value: none) (SendMessage, Invoke, StartCoroutine(string)).
        internal static object CallMethod(MonoBehaviour b, string name, object value)
        {
            var ms = Methods(b.GetType(), name);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 1);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            if (m.GetParameters().Length == 0) return Invoke(b, m, null);
            var pt = m.GetParameters()[0].ParameterType;
            return Invoke(b, m, new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
        }

        static void ForEach(string name)
        {
            foreach (var b in behaviours.ToArray())
                if (b.onEnabled && b.started && b.IsLive) Call(b, name);
        }

        static void Hook(Action a)
        {
            if (a == null) return;
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // One frame, in Unity's order.
        static void RunFrame(float dt)
        {
            if (!started)
            {
                started = true;
                var first = loads.FirstOrDefault();
                if (first != null) { loads.Remove(first); DoLoad(first); }
                else if (registered.Any(r => r.index == 0)) DoLoad(new Load { reg = registered.First(r => r.index == 0), op = new AsyncOperation() });
            }
            Time.frameCount++;
            inFrame = true;
            Time.unscaledDeltaTime = Time.deltaTime = dt;
            Time.time += dt;
            Input.BeginFrame();

            foreach (var b in behaviours.ToArray())
                if (b.onEnabled && !b.started && b.IsLive) { b.started = true; Call(b, "Start"); }

            // Only the FixedUpdate backlog is capped at 0.34 s, which allows at most 17 steps of
            // 0.02 s; Time.deltaTime still gets the full dt. Unity instead caps Time.deltaTime
            // itself at Time.maximumDeltaTime.
            fixedAccum = Math.Min(fixedAccum + dt, 0.34f);
            while (Time.fixedDeltaTime > 0f && fixedAccum >= Time.fixedDeltaTime)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEach("FixedUpdate");
                Hook(AfterFixedUpdate);
            }
            Time.deltaTime = dt;

            ForEach("Update");
            var au = AfterUpdate;
            if (au != null) Hook(() => au(dt));
            Resume(Phase.Update);
            RunInvokes();
            ForEach("LateUpdate");
            // OnGUI runs once per frame here, where Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            GUIPass();
            Resume(Phase.End);
            RunDestroys();
            inFrame = false;
            RunLoads();
        }

        // Coroutines
        enum Phase { Update, End }
        static readonly List<Coroutine> coroutines = new();

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e)
        {
            if (e == null) { Debug.LogError("Coroutine is null"); return null; }
            if (!b.IsLive || !b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, root = e };
            co.stack.Push(e);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)b && which(co)) Finish(co);
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void Advance(Coroutine co)
        {
            try
            {
                while (!co.done)
                {
                    if (co.stack.Count == 0) { Finish(co); return; }
                    var top = co.stack.Peek();
                    bool more = top.MoveNext();
                    if (co.done) return;
                    if (!more) { co.stack.Pop(); continue; }
                    var y = top.Current;
                    if (y is IEnumerator sub) { co.stack.Push(sub); continue; }
                    co.wait = y;
                    co.waitFrame = Time.frameCount;
                    if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                    if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
            }
        }

        static bool Ready(Coroutine co, Phase p)
        {
            if (co.wait is WaitForEndOfFrame) return p == Phase.End;
            if (p != Phase.Update) return false;
            switch (co.wait)
            {
                case WaitForSeconds: return Time.frameCount > co.waitFrame && Time.time >= co.until;
                case CustomYieldInstruction c: return Time.frameCount > co.waitFrame && !c.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co.waitFrame;
            }
        }

        static void Resume(Phase p)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner.IsLive) { Finish(co); continue; }
                bool ready;
                try { ready = Ready(co, p); }
                catch (Exception e) { Debug.LogException(e); Finish(co); continue; }
                if (ready) Advance(co);
            }
        }

        // Invoke / InvokeRepeating
        sealed class Inv { public MonoBehaviour b; public string name; public float due, rate; }
        static readonly List<Inv> invokes = new();

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate) =>
            invokes.Add(new Inv { b = b, name = name, due = Time.time + time, rate = rate });

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!i.b.IsLive) { invokes.Remove(i); continue; }
                if (Time.time < i.due || !invokes.Contains(i)) continue;
                if (i.rate < 0f) invokes.Remove(i);
                else i.due += Math.Max(i.rate, 1e-4f);
                CallMethod(i.b, i.name, null);
            }
        }

        // Destroy
        static readonly List<Object> toDestroy = new();
        static readonly List<(Object obj, float due)> timedDestroy = new();

        internal static void DestroyLater(Object obj, float t)
        {
            if (t <= 0f) toDestroy.Add(obj);
            else timedDestroy.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in timedDestroy.ToArray())
                if (Time.time >= d.due) { timedDestroy.Remove(d); toDestroy.Add(d.obj); }
            for (int n = 0; toDestroy.Count > 0 && n < 100; n++)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if ((obj as GameObject ?? (obj as Component)?.gameObject)?.isAsset == true)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            switch (obj)
            {
                case GameObject g:
                    if (g.activeInHierarchy) ActiveChanged(g, false);
                    DestroyTree(g);
                    g.transform.parentT?.children.Remove(g.transform);
                    g.transform.parentT = null;
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour b) Retire(b);
                    c.destroyed = true;
                    c.gameObject?.comps.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // A destroyed behaviour: disabled, OnDestroy if it woke, out of the frame loop.
        static void Retire(MonoBehaviour b)
        {
            Deactivate(b, true);
            if (b.awoken) Call(b, "OnDestroy");
            behaviours.Remove(b);
            pending.Remove(b);
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b) Retire(b);
            foreach (var ch in g.transform.children.ToArray()) DestroyTree(ch.gameObject);
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            objects.Remove(g);
        }

        // Scenes: every load is Single, so one scene is loaded at a time, beside the DontDestroyOnLoad scene.
        sealed class SceneRec { public int handle, index; public string name = ""; public Action build; }
        sealed class Load { public SceneRec reg; public AsyncOperation op; public bool async; public int frame; }
        static readonly List<SceneRec> registered = new();
        static readonly List<Load> loads = new();
        static readonly SceneRec ddol = new() { handle = -1, index = -1, name = "DontDestroyOnLoad" }, none = new() { index = -1 };
        static SceneRec active = none;
        static int nextHandle = 1;

        internal static Scene DontDestroyScene => new Scene(ddol.handle);
        internal static Scene ActiveScene => new Scene(active.handle);
        internal static (string name, int index) SceneInfo(int handle)
        {
            var r = handle == ddol.handle ? ddol : handle == active.handle ? active : none;
            return (r.name, r.index);
        }

        internal static AsyncOperation QueueLoad(object key, bool async)
        {
            var reg = registered.FirstOrDefault(r => key is int i ? r.index == i : r.name == (string)key);
            if (reg == null)
            {
                Debug.LogError("Scene '" + key + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var l = new Load { reg = reg, op = new AsyncOperation(), async = async, frame = Time.frameCount + (inFrame ? 0 : 1) };
            loads.Add(l);
            return async ? l.op : null;
        }

        static void RunLoads()
        {
            foreach (var l in loads.ToArray())
            {
                if (l.async ? Time.frameCount <= l.frame : Time.frameCount < l.frame)
                {
                    l.op.prog = 0.9f;
                    continue;
                }
                loads.Remove(l);
                DoLoad(l);
            }
        }

        static void DoLoad(Load l)
        {
            DestroyRoots(g => g.sceneHandle != ddol.handle);
            active = new SceneRec { handle = nextHandle++, index = l.reg.index, name = l.reg.name };
            using (Defer())
            {
                try { l.reg.build?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            var scene = ActiveScene;
            Hook(() => SceneManager.RaiseLoaded(scene, LoadSceneMode.Single));
            l.op.Complete();
        }

        static void DestroyRoots(Func<GameObject, bool> which)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT is null && which(g)) DestroyNow(g);
        }

        internal static AsyncOperation Unload(int index)
        {
            if (active == none || active.index != index) return null;
            int handle = active.handle;
            DestroyRoots(g => g.sceneHandle == handle);
            active = none;
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
