// Stand-in for the Unity engine: the frame loop, scenes and prefabs, Time and Application, and the few
// calls the host program (example/, tests) uses to build scenes, run frames and read what happened.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<string> s_SceneOrder = new List<string>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static string s_PendingLoad;
        static int s_Deferring;
        static float s_FixedAccum;

        /// <summary>Frame time in seconds (unscaled).</summary>
        public static float FrameTime = 0.02f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Addresses given to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>What the stand-in caught and logged: a script's exception, a scene that could not be loaded.</summary>
        public static readonly List<string> Errors = new List<string>();
        internal static bool InFixedStep;

        public static void RegisterScene(string name, Action build)
        {
            if (!s_Scenes.ContainsKey(name)) s_SceneOrder.Add(name);
            s_Scenes[name] = build;
        }

        internal static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }
        internal static string SceneAt(int index) { return index >= 0 && index < s_SceneOrder.Count ? s_SceneOrder[index] : null; }

        /// <summary>A new object marked as a prefab: no messages, never found, kept over level loads.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_Prefab = true;
            return go;
        }

        /// <summary>Runs build with Awake held back, then wakes what it made, as a scene load does.</summary>
        public static void Build(Action build)
        {
            int first = s_Objects.Count;
            s_Deferring++;
            try { build(); }
            finally { s_Deferring--; }
            if (s_Deferring > 0) return;
            foreach (GameObject go in s_Objects.GetRange(first, s_Objects.Count - first)) AwakeObject(go);
        }

        /// <summary>Loads a scene at once (the first scene; later loads happen at the end of a frame).</summary>
        public static void LoadScene(string name)
        {
            DestroyRoots(false);
            Application.loadedLevelName = name;
            Application.loadedLevel = s_SceneOrder.IndexOf(name);
            Time.timeSinceLevelLoad = 0;
            Build(s_Scenes[name]);
        }

        internal static void RequestLoad(string name) { s_PendingLoad = name; }

        /// <summary>Destroys the scene's objects, and with all those kept over loads too; prefabs stay.</summary>
        internal static void DestroyRoots(bool all)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.parent == null && (all || !go.m_Keep) && !go.m_Prefab) DestroyNow(go);
        }

        /// <summary>Waits, at most that long, for the web requests already sent.</summary>
        public static void WaitForRequests(float seconds)
        {
            SpinWait.SpinUntil(() => WWW.Pending == 0, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>Forgets every object, scene, routine and input, and restarts the clocks and the random sequence.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear();
            s_Scenes.Clear();
            s_SceneOrder.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_PendingLoad = null;
            s_FixedAccum = 0;
            QuitRequested = false;
            OpenedUrls.Clear();
            Errors.Clear();
            Application.loadedLevelName = string.Empty;
            Application.loadedLevel = -1;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            GUI.Reset();
            AudioListener.volume = 1;
            Physics.Reset();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>One frame: Start, fixed steps with physics, mouse, Update, coroutines, OnGUI, destroys, a level load.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Scripts())
                if (mb.m_Awoken && !mb.m_Started && mb.enabled && mb.gameObject.Live)
                {
                    mb.m_Started = true;
                    Invoke(mb, "Start", null);
                }
            s_FixedAccum += FrameTime * Time.timeScale;
            while (s_FixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                InFixedStep = true;
                foreach (MonoBehaviour mb in Scripts()) if (Runs(mb)) Invoke(mb, "FixedUpdate", null);
                Physics.Step();
                InFixedStep = false;
            }
            Physics.MouseMessages();
            // No LateUpdate message follows Update here, unlike Unity, which sends LateUpdate to
            // enabled scripts after every Update.
            foreach (MonoBehaviour mb in Scripts()) if (Runs(mb)) Invoke(mb, "Update", null);
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Frame != Time.frameCount) Step(c);
            s_Coroutines.RemoveAll(c => c.m_Done);
            GUI.BeginFrame();
            // OnGUI runs once per frame, unlike Unity, which calls it once for each GUI event, at
            // least a layout pass and a repaint pass, so a script that counts its OnGUI calls sees
            // fewer here.
            foreach (MonoBehaviour mb in Scripts()) if (Runs(mb)) Invoke(mb, "OnGUI", null);
            GUI.EndFrame();
            ProcessDestroys();
            if (s_PendingLoad != null)
            {
                string name = s_PendingLoad;
                s_PendingLoad = null;
                LoadScene(name);
            }
        }

        static bool Runs(MonoBehaviour mb) { return mb.m_Started && mb.enabled && !mb.m_Destroyed && mb.gameObject.Live; }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        /// <summary>The active scene objects, in the order they were made.</summary>
        public static List<GameObject> Objects() { return s_Objects.FindAll(go => go.Live); }

        internal static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects)
                if (go.Live)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour && !c.m_Destroyed) list.Add((MonoBehaviour)c);
            return list;
        }

        internal static void AwakeComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Awoken || s_Deferring > 0 || !c.gameObject.Live) return;
            mb.m_Awoken = true;
            Invoke(mb, "Awake", null);
        }

        internal static void AwakeObject(GameObject go)
        {
            if (s_Deferring > 0 || !go.Live) return;
            foreach (Component c in go.m_Components.ToArray()) AwakeComponent(c);
            foreach (Transform child in go.transform) AwakeObject(child.gameObject);
        }

        internal static void StartCoroutine(Coroutine c)
        {
            Step(c);
            if (!c.m_Done) s_Coroutines.Add(c);
        }

        static void Step(Coroutine c)
        {
            try { c.Step(); }
            catch (Exception e) { c.m_Done = true; Report(c.m_Owner, "coroutine", e); }
        }

        /// <summary>Sends a message to every script on the object; a script without it is skipped.</summary>
        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Invoke((MonoBehaviour)c, name, arg);
        }

        /// <summary>Finds the message on the type or its bases, any visibility, with no argument or the one given.</summary>
        internal static bool Invoke(MonoBehaviour mb, string name, object arg)
        {
            Type type = mb.GetType();
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!s_Methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (cand.Name == name && cand.GetParameters().Length <= 1) { m = cand; break; }
                s_Methods[key] = m;
            }
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
            catch (TargetInvocationException e) { Report(mb, name, e.InnerException); }
            return true;
        }

        static void Report(MonoBehaviour mb, string where, Exception e)
        {
            LogError(e.GetType().Name + " in " + mb.GetType().Name + "." + where + ": " + e.Message);
        }

        internal static void LogError(string message)
        {
            Errors.Add(message);
            Debug.LogError(message);
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject) DestroyNow((GameObject)o);
                    else if (o is Component) DestroyComponent((Component)o);
                    else if (o != null) o.m_Destroyed = true;
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Invoke((MonoBehaviour)c, "OnDestroy", null);
            c.m_Destroyed = true;
            c.gameObject.m_Components.Remove(c);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken && !c.m_Destroyed) Invoke((MonoBehaviour)c, "OnDestroy", null);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            s_Objects.Remove(go);
        }
    }

    public static class Time
    {
        static float s_DeltaTime = 0.02f;
        static float s_TimeScale = 1;

        public static float deltaTime { get { return Host.InFixedStep ? fixedDeltaTime : s_DeltaTime * s_TimeScale; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
        /// <summary>
        /// Fixed at 0.02 seconds with no setter, unlike Unity, where scripts can change the fixed
        /// step; with the default FrameTime at time scale 1 this gives one fixed step per frame,
        /// and at time scale 0.5 one step every other frame.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        internal static int frameCount { get; private set; }

        internal static void BeginFrame(float frame)
        {
            s_DeltaTime = frame;
            frameCount++;
            time += frame * s_TimeScale;
            timeSinceLevelLoad += frame * s_TimeScale;
            // The real-time clock advances by the given frame length instead of reading the system
            // clock as Unity does, so with the default FrameTime of 0.02 fifty frames move it by
            // about one second, whatever the time scale.
            realtimeSinceStartup += frame;
        }

        internal static void Reset()
        {
            s_DeltaTime = 0.02f;
            s_TimeScale = 1;
            time = 0;
            realtimeSinceStartup = 0;
            timeSinceLevelLoad = 0;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int loadedLevel { get; internal set; } = -1;
        /// <summary>
        /// Always false, unlike Unity, which returns true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        /// <summary>Loads at the end of the frame; an unknown name logs an error and nothing changes.</summary>
        public static void LoadLevel(string name)
        {
            if (!Host.HasScene(name))
            {
                Host.LogError("Level '" + name + "' couldn't be loaded because it is not registered.");
                return;
            }
            Host.RequestLoad(name);
        }

        public static void LoadLevel(int index)
        {
            string name = Host.SceneAt(index);
            if (name == null) Host.LogError("Level " + index + " couldn't be loaded because it is not registered.");
            else Host.RequestLoad(name);
        }

        public static void OpenURL(string url)
        {
            // The address is only recorded and printed; unlike Unity, nothing is opened.
            Host.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Host.Scripts()) Host.Invoke(mb, "OnApplicationQuit", null);
            // Quit destroys every root object, kept ones included, and only sets a flag, whereas
            // Unity ends the player; Frame never looks at QuitRequested, so frames keep running if
            // the host calls them.
            Host.DestroyRoots(true);
            Host.QuitRequested = true;
        }
    }
}
