// Stand-in for the Unity engine (UnityEngine): the host's frame driver (Host) and the runtime that
// calls scripts' lifecycle methods by reflection, Invokes, coroutines and deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        // A service's answers that come after its start-up (the Facebook stand-in's Init): run at the next frame.
        static readonly List<Action> nextFrame = new List<Action>();

        // Every Debug.Log* message, in order.
        public static List<string> Log { get; } = new List<string>();

        // Empties the scene and every piece of engine state; keeps the registered scene builders.
        public static void Reset()
        {
            Runtime.Clear();
            Time.ResetState();
            Application.ResetState();
            Log.Clear();
            Input.ResetState();
            PlayerPrefs.DeleteAll();
            Screen.SetSize(1280, 720);
            Gizmos.ResetState();
            GUI.ResetState();
            Camera.ResetState();
            nextFrame.Clear();
        }

        internal static void OnNextFrame(Action answer) => nextFrame.Add(answer);

        // The scene's index is its registration order.
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void Frame(float deltaTime = 0.02f)
        {
            Time.Advance(deltaTime);
            Action[] answers = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action answer in answers) answer();
            Application.RunPendingLoads();
            Runtime.RunStarts();
            // FixedUpdate runs exactly once per Frame whatever deltaTime is, whereas Unity runs it
            // zero or more times per frame to keep pace with its fixed timestep.
            Runtime.RunAll("FixedUpdate");
            Runtime.RunAll("Update");
            Runtime.RunInvokes();
            Runtime.StepCoroutines(false);
            Runtime.RunAll("LateUpdate");
            // Coroutines waiting on WaitForEndOfFrame resume here, before OnGUI, whereas Unity
            // resumes them only after every camera and the GUI have rendered.
            Runtime.StepCoroutines(true);
            // OnGUI is called once per Frame with no GUI events, whereas Unity calls it at least
            // twice a frame, once for each event such as layout and repaint.
            Runtime.RunAll("OnGUI");
            Runtime.RunDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            float end = Time.time + seconds - deltaTime * 0.001f;
            do Frame(deltaTime); while (Time.time < end);
        }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal sealed class Invocation
        {
            public readonly MonoBehaviour target; public readonly string method; public float due; public readonly float rate;
            public Invocation(MonoBehaviour target, string method, float due, float rate) { this.target = target; this.method = method; this.due = due; this.rate = rate; }
        }

        internal static void Clear()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
        }

        // A parameterless lifecycle method, searched through the class hierarchy, private ones included.
        static MethodInfo Lifecycle(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
            return methodCache[(type, name)] = m;
        }

        // A method by name for SendMessage/Invoke/StartCoroutine: with one parameter fitting the value, or none.
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo none = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(AnyInstance))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                    if (ps.Length == 0 && none == null) none = m;
                }
            return none;
        }

        internal static object Call(Component c, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
            catch (Exception e) { Debug.LogException(e, c); }
            return null;
        }

        static void CallLifecycle(Component c, string name)
        {
            var m = Lifecycle(c.GetType(), name);
            if (m != null) Call(c, m);
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, value);
            if (m == null) return false;
            Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabledField;
        static bool Runnable(Component c) =>
            !c.destroyed && !(c is Transform) && c.gameObject != null && !c.gameObject.destroyed && IsEnabled(c) && c.gameObject.activeInHierarchy;

        // Awake (once) then OnEnable, per component, through the object and its active children.
        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Activate(c);
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || c is Transform) return;
            if (!c.awoken) { c.awoken = true; CallLifecycle(c, "Awake"); }
            if (!c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c)) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.enabledCalled) return;
            c.enabledCalled = true;
            CallLifecycle(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            CallLifecycle(c, "OnDisable");
        }

        // OnDisable through an object that has just become inactive; its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = All().Where(c => c.awoken && !c.started).ToList();
                if (pending.Count == 0) return;
                foreach (var c in pending)
                {
                    if (c.started || !Runnable(c)) continue;
                    c.started = true;
                    var m = Lifecycle(c.GetType(), "Start");
                    if (m == null) continue;
                    var result = Call(c, m);
                    if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
                }
            }
        }

        static List<Component> All()
        {
            var list = new List<Component>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (Runnable(c)) list.Add(c);
            return list;
        }

        internal static void RunAll(string method)
        {
            foreach (var c in All())
            {
                if (!c.started || !Runnable(c)) continue;
                CallLifecycle(c, method);
            }
        }

        internal static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.due > Time.time + 1e-4f) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
                if (!CallByName(inv.target, inv.method, null))
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine routine is null"); return null; }
            if (owner.destroyed || (owner.gameObject != null && !owner.gameObject.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var co in coroutines.Where(c => match(c)).ToArray()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        // Runs the coroutine until its next yield; a yielded IEnumerator runs nested at once.
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, co.owner); Finish(co); return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
            Finish(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waitingFor;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= co.yieldFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeTime - 1e-4f;
            if (y is AsyncOperation op) return op.isDone;
            if (y is WWW www) return www.isDone;
            if (y is Coroutine other) return other.done;
            return true;
        }

        internal static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                var owner = co.owner;
                if (owner.destroyed || (owner.gameObject != null && (owner.gameObject.destroyed || !owner.gameObject.activeInHierarchy))) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void QueueDestroy(Object obj, float due) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, due));

        internal static void RunDestroys()
        {
            foreach (var item in destroyQueue.ToArray())
            {
                if (item.Value > Time.time + 1e-4f) continue;
                destroyQueue.Remove(item);
                if (!item.Key.destroyed) DestroyNow(item.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                CallOnDestroy(go);
                go.transform.LinkParent(null);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awoken) CallLifecycle(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c.awoken && !c.destroyed) CallLifecycle(c, "OnDestroy");
            foreach (var child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) { c.destroyed = true; Forget(c); }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            invokes.RemoveAll(i => i.target == mb);
            StopCoroutines(co => co.owner == mb);
        }

        // Application.LoadLevel: the roots not kept by DontDestroyOnLoad go, then the scene's builder runs.
        internal static bool LoadScene(int index)
        {
            if (index < 0 || index >= Host.scenes.Count) return false;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Application.SetLoaded(Host.scenes[index].Key, index);
            try { Host.scenes[index].Value?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }
}
