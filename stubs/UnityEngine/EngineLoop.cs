// Stand-in for the Unity engine's player loop: the one entry the host and tests use to run
// frames. It keeps the scene (every GameObject), calls the MonoBehaviour messages, runs
// coroutines, Invoke timers and destroys, and advances Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;

        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static bool endOfFrame;

        internal sealed class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time, rate;
        }

        // Sets Application's paths (null: the Assets/ folder found upwards from the current
        // directory, then from the program's folder; data/ beside it) and starts a new scene.
        public static void Init(string dataPath, string persistentDataPath)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent_ == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            starting.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Application.SetPaths(dataPath, persistentDataPath);
            Time.Reset();
            QuitRequested = false;
            PlayerPrefs.Reload();
        }

        // One frame: Start of new behaviours, Update, coroutines, Invoke timers, LateUpdate,
        // end-of-frame coroutines and the destroys due.
        public static void Frame()
        {
            // Each frame moves Time by the fixed FrameTime, even when realTime frames run late,
            // where Unity would measure the time that passed.
            Time.Advance(FrameTime);
            RunStarts();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, Msg.Update);
            StepCoroutines();
            RunInvokes();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, Msg.LateUpdate);
            endOfFrame = true;
            StepCoroutines();
            endOfFrame = false;
            RunDestroys();
        }

        // Frames until Application.Quit or maxFrames (0 or less: no limit); realTime keeps pace
        // with the clock; betweenFrames, when given, runs before each frame. Returns the frames run.
        public static int Run(int maxFrames, bool realTime, Action betweenFrames = null)
        {
            int n = 0;
            var clock = Stopwatch.StartNew();
            // Unlike Unity, no OnApplicationQuit message is sent when the loop stops.
            while (!QuitRequested && (maxFrames <= 0 || n < maxFrames))
            {
                betweenFrames?.Invoke();
                Frame();
                n++;
                if (realTime)
                {
                    long wait = (long)(n * FrameTime * 1000.0) - clock.ElapsedMilliseconds;
                    if (wait > 0) Thread.Sleep((int)wait);
                }
            }
            return n;
        }

        // ---- messages ----

        enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy }

        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<string, MethodInfo> named = new Dictionary<string, MethodInfo>();

        // The most derived method of that name with that many parameters (any access).
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameters;
            if (named.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition) { found = m; break; }
            named[key] = found;
            return found;
        }

        static void Call(MonoBehaviour b, Msg msg)
        {
            if (!messages.TryGetValue(b.GetType(), out MethodInfo[] ms))
            {
                // Only these seven messages are looked up, so unlike Unity the loop never calls
                // FixedUpdate, OnGUI or the physics messages.
                ms = new MethodInfo[7];
                for (int i = 0; i < ms.Length; i++) ms[i] = FindMethod(b.GetType(), ((Msg)i).ToString(), 0);
                messages[b.GetType()] = ms;
            }
            MethodInfo m = ms[(int)msg];
            if (m == null) return;
            object r = Invoke(b, m, null);
            if (r is IEnumerator e && msg == Msg.Start) StartCoroutine(b, e, null);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        // Calls a method by name on every script of an active object; false: none has it.
        internal static bool Message(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), name, value != null ? 1 : 0) ?? FindMethod(c.GetType(), name, value != null ? 0 : 1);
                if (m == null) continue;
                received = true;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    args = new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
                }
                Invoke(c, m, args);
            }
            return received;
        }

        // ---- life cycle ----

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (!b.go.activeInHierarchy) return;
            Awake(b);
            if (b.enabledSelf && !b.destroyed && b.go.activeInHierarchy) Enable(b);
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, Msg.Awake);
        }

        static void Enable(MonoBehaviour b)
        {
            Call(b, Msg.OnEnable);
            if (!b.started && !b.pendingStart) { b.pendingStart = true; starting.Add(b); }
        }

        static void RunStarts()
        {
            while (true)
            {
                MonoBehaviour next = starting.Find(b => b.destroyed || b.isActiveAndEnabled);
                if (next == null) return;
                starting.Remove(next);
                next.pendingStart = false;
                if (next.destroyed) continue;
                next.started = true;
                Call(next, Msg.Start);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabledSelf) Enable(b);
            else Call(b, Msg.OnDisable);
        }

        // Runs a change (activation, new parent) and then the callbacks of the objects whose
        // active state in the hierarchy it changed.
        internal static void ChangeActive(GameObject root, Action change)
        {
            var tree = new List<GameObject>();
            Subtree(root, tree);
            var was = tree.ConvertAll(go => go.activeInHierarchy);
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                if (go.destroyed || was[i] == go.activeInHierarchy) continue;
                if (was[i]) Deactivate(go);
                else Activate(go);
            }
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) Subtree(child.go, list);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || !go.activeInHierarchy) continue;
                if (!b.awoken) Awake(b);
                if (b.enabledSelf && !b.destroyed && go.activeInHierarchy) Enable(b);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || !b.awoken) continue;
                if (b.enabledSelf) Call(b, Msg.OnDisable);
                StopCoroutines(b, x => true);
            }
        }

        // After Instantiate: Awake and OnEnable of the copies that are active.
        internal static void Activated(GameObject root)
        {
            var tree = new List<GameObject>();
            Subtree(root, tree);
            foreach (GameObject go in tree)
                if (!go.destroyed && go.activeInHierarchy) Activate(go);
        }

        // ---- Instantiate ----

        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = CloneObject(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            return copy;
        }

        static GameObject CloneObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original, parent);
            map[original] = copy;
            Transform ot = original.transform, ct = copy.transform;
            map[ot] = ct;
            ct.localPosition = ot.localPosition;
            ct.localRotation = ot.localRotation;
            ct.localScale = ot.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
                if (c is Behaviour ob) ((Behaviour)cc).enabledSelf = ob.enabledSelf;
                if (cc is MonoBehaviour mb) behaviours.Add(mb);
            }
            foreach (Transform child in ot.children)
                if (!child.destroyed) CloneObject(child.go, ct, map);
            return copy;
        }

        static readonly object skip = new object();

        // Copies the fields Unity would serialize: for scripts the public and [SerializeField]
        // ones, for the engine's own components all of their values.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool builtIn = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!builtIn && !Serialized(f)) continue;
                    object v = builtIn ? CopyOwn(f.GetValue(from), map) : CopyValue(f.GetValue(from), map, 0);
                    if (v != skip) f.SetValue(to, v);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            return v is Object o && map.TryGetValue(o, out Object m) ? m : v;
        }

        // A value of an engine component: its own collections and animation states are copied.
        static object CopyOwn(object v, Dictionary<Object, Object> map)
        {
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyOwn(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyOwn(item, map));
                return copy;
            }
            if (v is IDictionary d) return Activator.CreateInstance(v.GetType(), d);
            if (v is AnimationState s) return s.Copy();
            return Remap(v, map);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, while Unity's serializer gives a field of a
            // [Serializable] class a new instance.
            if (v == null) return null;
            if (v is Object) return Remap(v, map);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 7) return skip;
            if (v is Array a)
            {
                if (a.Rank != 1) return skip;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    if (e != skip) copy.SetValue(e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth + 1);
                    copy.Add(e == skip ? null : e);
                }
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = Activator.CreateInstance(t, true);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f)) continue;
                        object e = CopyValue(f.GetValue(v), map, depth + 1);
                        if (e != skip) f.SetValue(copy, e);
                    }
                return copy;
            }
            return skip;
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.MinValue));
        }

        static void RunDestroys()
        {
            while (true)
            {
                int i = destroys.FindIndex(d => d.Value <= Time.time);
                if (i < 0) return;
                Object obj = destroys[i].Key;
                destroys.RemoveAt(i);
                if (obj) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (GameObject g in tree) if (g.activeInHierarchy) Deactivate(g);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                go.transform.parent_?.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.transform.OnDestroyObject();
                    g.OnDestroyObject();
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken && b.enabledSelf && b.go.activeInHierarchy) Call(b, Msg.OnDisable);
                DestroyComponent(c, true);
            }
            else obj.OnDestroyObject();
        }

        static void DestroyComponent(Component c, bool remove)
        {
            if (c.destroyed || c is Transform) return;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b, x => true);
                invokes.RemoveAll(t => t.owner == b);
                if (b.awoken) Call(b, Msg.OnDestroy);
                behaviours.Remove(b);
                starting.Remove(b);
            }
            c.OnDestroyObject();
        }

        internal static List<Object> FindAll(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Add(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack[c.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.RemoveAt(c.stack.Count - 1);
                    if (c.stack.Count > 0) continue;
                    Finish(c);
                    // the coroutines that wait for this one go on at once
                    foreach (Coroutine waiter in coroutines.ToArray())
                        if (waiter.wait == c && !waiter.done && !waiter.owner.destroyed) Step(waiter);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Add(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForEndOfFrame && endOfFrame) c.waitFrame++;
                if (y is WaitForSeconds w) c.wakeTime = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= c.waitFrame;
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.wakeTime;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            // There is no physics step here, so nothing resumes after FixedUpdate as Unity's
            // WaitForFixedUpdate does; any other value, null included, resumes at the next frame's
            // coroutine step after Update.
            return true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c)) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Timer { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (Timer t in invokes.ToArray())
            {
                if (t.owner.destroyed) { invokes.Remove(t); continue; }
                if (Time.time < t.time || !invokes.Contains(t)) continue;
                if (t.rate < 0f) invokes.Remove(t);
                else t.time = t.rate > 0f ? t.time + t.rate : Time.time + FrameTime;
                MethodInfo m = FindMethod(t.owner.GetType(), t.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Invoke(t.owner, m, null);
            }
        }
    }
}
