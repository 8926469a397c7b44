// Stand-in for the Unity player loop (Unity's engine is not available here). Not a Unity API: the
// start program (player/) and the tests drive the engine through this class: scenes and
// Resources to register, prefabs to build, input and the frame loop with its lifecycle calls,
// coroutines, Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        sealed class Callbacks
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Behaviour> s_PendingStart = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>> s_Invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>>();
        static readonly List<Object> s_ToDestroy = new List<Object>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<Type, Callbacks> s_Callbacks = new Dictionary<Type, Callbacks>();
        static int s_AssetDepth;
        static float s_FixedAccumulator;
        internal static SceneData s_Building;
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad") { loaded = true, built = true };

        /// <summary>The thread that runs the frame loop (the first one to call Step).</summary>
        public static int mainThreadId = -1;

        // ---- host API -----------------------------------------------------------------------

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.s_Builders[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.s_Assets[path] = asset;
        }

        /// <summary>Objects made inside build are assets (prefabs): no scene, no lifecycle calls.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            s_AssetDepth++;
            try
            {
                return build();
            }
            finally
            {
                s_AssetDepth--;
            }
        }

        /// <summary>Runs an action on the main loop during the next frame; any thread may call it.</summary>
        public static void Post(Action action)
        {
            s_Posted.Enqueue(action);
        }

        public static float frameTime
        {
            get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < frames; i++)
            {
                Step(frameTime);
            }
        }

        public static void Step(float dt)
        {
            if (mainThreadId < 0)
            {
                mainThreadId = Environment.CurrentManagedThreadId;
            }
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.s_Time += (double)dt * Time.timeScale;

            SceneManager.Tick();
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Every fixed step owed is run in this frame, with no cap. Unity limits how many fixed
            // steps a long frame may catch up on through Time.maximumDeltaTime.
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunPhase(c => c.FixedUpdate);
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            RunPhase(c => c.Update);
            Action posted;
            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out posted); n--)
            {
                Guard(posted);
            }
            RunCoroutines(false);
            RunInvokes();
            MEC.Timing.Tick();
            DG.Tweening.DOTween.Tick();
            RunPhase(c => c.LateUpdate);
            Camera.RenderAll();
            RunCoroutines(true);
            // Objects passed to Destroy go away only after rendering and after the end-of-frame
            // coroutines. Unity destroys them after the update loop but before rendering.
            FlushDestroy();
        }

        // ---- objects and lifecycle ----------------------------------------------------------

        internal static SceneData CreationScene()
        {
            return s_AssetDepth > 0 ? null : s_Building ?? SceneManager.s_Active;
        }

        internal static List<GameObject> Objects
        {
            get { return s_Objects; }
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Register(Behaviour b)
        {
            s_Behaviours.Add(b);
        }

        static Callbacks For(Type t)
        {
            Callbacks cb;
            if (!s_Callbacks.TryGetValue(t, out cb))
            {
                cb = new Callbacks();
                foreach (FieldInfo f in typeof(Callbacks).GetFields())
                {
                    MethodInfo m = FindMethod(t, f.Name);
                    f.SetValue(cb, m != null && m.GetParameters().Length == 0 ? m : null);
                }
                s_Callbacks[t] = cb;
            }
            return cb;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>A script callback; its exception is printed and swallowed, as Unity does.</summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Call(Behaviour b, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            object result = Call(b, m, null);
            // Any callback that returns an IEnumerator is started as a coroutine here, Awake,
            // OnEnable and Update included. Unity does this only for a few messages such as Start,
            // and never for Awake or Update.
            if (result is IEnumerator routine && b is MonoBehaviour mb)
            {
                StartCoroutine(mb, routine, null);
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                foreach (GameObject g in Hierarchy(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>Awake (first time) and OnEnable for the active part of a hierarchy.</summary>
        internal static void Wake(GameObject root)
        {
            if (!root.isLive)
            {
                return;
            }
            foreach (GameObject go in new List<GameObject>(Hierarchy(root)))
            {
                WakeComponents(go);
            }
        }

        internal static void WakeComponents(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                WakeComponent(c);
            }
        }

        internal static void WakeComponent(Component c)
        {
            var b = c as Behaviour;
            GameObject go = c.gameObject;
            if (b == null || b.m_Destroyed || !go.isLive || !go.activeInHierarchy)
            {
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, For(b.GetType()).Awake);
            }
            if (b.enabled && !b.m_Live && go.activeInHierarchy && !b.m_Destroyed)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            if (b.m_Live)
            {
                return;
            }
            b.m_Live = true;
            if (!b.m_Started)
            {
                s_PendingStart.Add(b);
            }
            Call(b, For(b.GetType()).OnEnable);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_Live)
            {
                return;
            }
            b.m_Live = false;
            Call(b, For(b.GetType()).OnDisable);
        }

        /// <summary>OnDisable for what a deactivation (or destruction) switches off; its coroutines stop.</summary>
        internal static void Sleep(GameObject root, bool destroying)
        {
            foreach (GameObject go in new List<GameObject>(Hierarchy(root)))
            {
                if (!destroying && go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        Disable(b);
                        if (b is MonoBehaviour mb)
                        {
                            StopCoroutines(mb, null);
                        }
                    }
                }
            }
        }

        static void RunStarts()
        {
            while (true)
            {
                Behaviour next = s_PendingStart.Find(b => b.m_Live && !b.m_Started);
                s_PendingStart.RemoveAll(b => b.m_Destroyed || b.m_Started);
                if (next == null)
                {
                    return;
                }
                next.m_Started = true;
                Call(next, For(next.GetType()).Start);
            }
        }

        static void RunPhase(Func<Callbacks, MethodInfo> pick)
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live && b.m_Started && !b.m_Destroyed)
                {
                    MethodInfo m = pick(For(b.GetType()));
                    if (m != null)
                    {
                        Call(b, m, null);
                    }
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_ToDestroy.Contains(obj))
            {
                s_ToDestroy.Add(obj);
            }
        }

        static void FlushDestroy()
        {
            while (s_ToDestroy.Count > 0)
            {
                Object obj = s_ToDestroy[0];
                s_ToDestroy.RemoveAt(0);
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Component c && !c.m_Destroyed)
                {
                    // Destroying a Transform is dropped here without a message, while Unity
                    // refuses it with an error.
                    if (c is Transform)
                    {
                        continue;
                    }
                    if (c is Behaviour b)
                    {
                        Disable(b);
                        if (b.m_Awoken)
                        {
                            Call(b, For(b.GetType()).OnDestroy);
                        }
                        if (b is MonoBehaviour mb)
                        {
                            StopCoroutines(mb, null);
                        }
                    }
                    c.m_Destroyed = true;
                    c.gameObject.m_Components.Remove(c);
                }
                else if (obj != null)
                {
                    obj.m_Destroyed = true;
                }
            }
        }

        internal static void DestroyNow(GameObject root)
        {
            if (root.m_Destroyed)
            {
                return;
            }
            if (root.isLive)
            {
                Sleep(root, true);
            }
            List<GameObject> all = new List<GameObject>(Hierarchy(root));
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b && b.m_Awoken && root.isLive)
                    {
                        Call(b, For(b.GetType()).OnDestroy);
                    }
                }
            }
            root.transform.SetParent(null, false);
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
                s_Objects.Remove(go);
            }
        }

        // ---- coroutines and Invoke ----------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Name = name };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (name == null || co.m_Name == name))
                {
                    co.m_Done = true;
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                co.m_Frame = Time.frameCount;
                if (y is WaitForSeconds ws)
                {
                    co.m_Until = Time.s_Time + ws.m_Seconds;
                }
                else if (y is WaitForSecondsRealtime wr)
                {
                    co.m_Until = Time.s_UnscaledTime + wr.waitTime;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.m_Wait;
            if (y is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (y is WaitForSeconds)
            {
                return Time.s_Time >= co.m_Until - 1e-6;
            }
            if (y is WaitForSecondsRealtime)
            {
                return Time.s_UnscaledTime >= co.m_Until - 1e-6;
            }
            if (y is Coroutine other)
            {
                return other.m_Done;
            }
            if (y is AsyncOperation op)
            {
                return op.isDone;
            }
            if (y is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            // Any other yielded value, null included, resumes on the first pass after Update in a
            // later frame. A fixed-update wait, which Unity resumes right after FixedUpdate, is
            // treated the same way here.
            return Time.frameCount > co.m_Frame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                }
                if (!co.m_Done && Ready(co, endOfFrame))
                {
                    // A resumed coroutine waits behind those already waiting, as Unity's delayed
                    // calls are kept in the order they were registered.
                    Advance(co);
                    s_Coroutines.Remove(co);
                    s_Coroutines.Add(co);
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            s_Invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>(owner, new KeyValuePair<string, double>(name, Time.s_Time + delay)));
        }

        static void RunInvokes()
        {
            var due = s_Invokes.FindAll(i => i.Value.Value <= Time.s_Time + 1e-6);
            due.Sort((a, b) => a.Value.Value.CompareTo(b.Value.Value));
            foreach (var i in due)
            {
                s_Invokes.Remove(i);
                if (i.Key.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(i.Key.GetType(), i.Value.Key);
                if (m != null)
                {
                    Call(i.Key, m, null);
                }
            }
        }
    }
}
