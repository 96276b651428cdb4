// Stand-in for the Unity player loop: the frame, the MonoBehaviour messages, coroutines, destruction and
// scene/prefab registration. This class is not Unity API: the host and the tests drive the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> s_PrefabFactories = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static int s_Suspend;
        static int s_Asset;
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;

        /// <summary>Runs after every script's Update and the coroutines, before LateUpdate (tweens subscribe here).</summary>
        public static event Action Ticked;
        /// <summary>Raised by Reset, for stand-ins that keep state of their own (running tweens).</summary>
        internal static event Action Resetting;
        /// <summary>Exceptions thrown by the game's messages, logged and kept (Unity logs and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string ResourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ActiveScene { get; private set; } = "";

        public static IEnumerable<GameObject> Objects { get { return s_Objects.Where(o => !o.m_Destroyed).ToList(); } }

        public static void RegisterScene(string name, Action builder) { s_Scenes[name] = builder; }
        public static void RegisterPrefab(string path, Func<Object> factory) { s_PrefabFactories[path] = factory; }

        /// <summary>Objects created inside build are prefab assets: not in the scene, no messages.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            s_Asset++;
            try { return build(); }
            finally { s_Asset--; }
        }

        internal static Object LoadPrefab(string path)
        {
            Object asset;
            if (s_Prefabs.TryGetValue(path, out asset)) return asset;
            Func<Object> factory;
            if (!s_PrefabFactories.TryGetValue(path, out factory)) return null;
            asset = BuildAsset(factory);
            if (asset != null) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            s_Prefabs[path] = asset;
            return asset;
        }

        public static void LoadFirstScene(string name) { LoadSceneNow(name); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Round(seconds / FrameTime))); }

        /// <summary>
        /// Only OnApplicationQuit is sent here, while Unity goes on to disable and destroy every
        /// object, sending OnDisable and OnDestroy.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (Alive(mb)) Send(mb, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and forgets every asset, timer and pending load (tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_Coroutines.Clear();
            s_PendingDestroy.Clear(); s_Prefabs.Clear(); Exceptions.Clear();
            s_PendingScene = null; s_PendingOp = null; s_Suspend = 0; s_Asset = 0; ActiveScene = "";
            Time.Reset();
            Resetting?.Invoke();
        }

        static void Frame()
        {
            Time.Advance();
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] starts = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in starts)
                    if (Alive(mb) && !mb.m_Started && mb.m_EnabledNow)
                    {
                        mb.m_Started = true;
                        object r = Send(mb, "Start");
                        if (r is IEnumerator e) StartCoroutine(mb, e);
                    }
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_EnabledNow && Alive(mb)) Send(mb, "Update");
            RunCoroutines();
            Ticked?.Invoke();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_EnabledNow && Alive(mb)) Send(mb, "LateUpdate");
            foreach (var pair in s_PendingDestroy.ToArray())
                if (pair.Value <= Time.time)
                {
                    s_PendingDestroy.Remove(pair);
                    if (pair.Key != null) DestroyNow(pair.Key);
                }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Objects.RemoveAll(go => go.m_Destroyed);
            // Load progress rises by a fixed 0.3 each frame here, so an operation starting at 0
            // reaches 0.9 on its third frame and then waits only for allowSceneActivation.
            if (s_PendingOp != null && s_PendingOp.m_Progress < 0.9f)
                s_PendingOp.m_Progress = Math.Min(0.9f, s_PendingOp.m_Progress + 0.3f);
            if (s_PendingScene != null && (s_PendingOp == null || (s_PendingOp.m_Progress >= 0.9f && s_PendingOp.allowSceneActivation)))
            {
                string scene = s_PendingScene;
                AsyncOperation op = s_PendingOp;
                s_PendingScene = null;
                s_PendingOp = null;
                LoadSceneNow(scene);
                if (op != null) { op.m_Progress = 1f; op.m_IsDone = true; }
            }
        }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            s_PendingScene = name;
            s_PendingOp = op;
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            s_PendingDestroy.RemoveAll(p => p.Key == null);
            Action builder;
            // An unregistered name has already cleared the current scene by this point, while
            // Unity logs the error and leaves the loaded scene in place.
            if (!s_Scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' is not built yet.");
                return;
            }
            ActiveScene = name;
            int first = s_Objects.Count;
            s_Suspend++;
            try { builder(); }
            finally { s_Suspend--; }
            foreach (GameObject go in s_Objects.Skip(first).ToArray())
                if (go.transform.m_Parent == null) RefreshActivation(go);
        }

        internal static void Register(GameObject go)
        {
            if (s_Asset > 0) go.m_IsAsset = true;
            else s_Objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        static bool Alive(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_GameObject != null && !mb.m_GameObject.m_Destroyed; }

        /// <summary>Sends Awake/OnEnable/OnDisable to one behaviour as its object's state requires.</summary>
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (s_Suspend > 0 || go == null || go.m_IsAsset || mb.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Send(mb, "Awake");
            }
            bool shouldEnable = active && mb.enabled && mb.m_Awoken && !mb.m_Destroyed;
            if (shouldEnable && !mb.m_EnabledNow)
            {
                mb.m_EnabledNow = true;
                Send(mb, "OnEnable");
                if (!mb.m_Started) s_PendingStart.Add(mb);
            }
            else if (!shouldEnable && mb.m_EnabledNow)
            {
                mb.m_EnabledNow = false;
                Send(mb, "OnDisable");
                if (!active) StopCoroutines(mb);
            }
        }

        internal static void RefreshActivation(GameObject go)
        {
            if (go == null || s_Suspend > 0 || go.m_IsAsset) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (Transform child in go.transform.m_Children.ToArray()) RefreshActivation(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.m_Destroyed = true;
            }
            if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
            go.m_Destroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.m_EnabledNow) { mb.m_EnabledNow = false; Send(mb, "OnDisable"); }
            if (mb.m_Awoken) Send(mb, "OnDestroy");
            StopCoroutines(mb);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            s_Methods[key] = m;
            return m;
        }

        static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Call(() => m.Invoke(mb, null));
        }

        static object Call(Func<object> f)
        {
            try { return f(); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
            return null;
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); }
            if (more) co.m_Wait = co.m_Routine.Current;
            else co.m_Done = true;
        }

        // Like Unity's, a coroutine stops with its object; it resumes after Update, or once the operation it waits for is done.
        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                // A yielded WaitForSeconds or nested coroutine is not waited for here: anything
                // but an unfinished AsyncOperation resumes on the next frame, where Unity waits
                // out the time or the inner coroutine.
                if (!co.m_Done && Alive(co.m_Owner) && co.m_Owner.gameObject.activeInHierarchy
                    && !(co.m_Wait is AsyncOperation op && !op.isDone)) Advance(co);
                if (co.m_Done || !Alive(co.m_Owner)) s_Coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == owner) co.m_Done = true;
        }
    }
}
