// Stand-in for the Unity engine's player loop. Not part of Unity's API: the host (the start in example/
// and the tests) calls it to run frames, send the application messages and put each level's objects in place.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        sealed class Timer { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static int pendingLevel = -1;

        /// <summary>Game seconds one frame lasts.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Level names by build index: the loader, the menu "start" and the puzzle level.</summary>
        public static string[] LevelNames = { "loader", "start", "puzzle" };
        /// <summary>Called with the build index and name of a level being loaded: puts its objects in place (scenes are not written).</summary>
        public static Action<int, string> LevelLoader;
        /// <summary>The engine's main thread: the one that runs frames.</summary>
        public static Thread MainThread = Thread.CurrentThread;

        internal static void Register(Behaviour b) { lock (behaviours) behaviours.Add(b); }

        static Behaviour[] Live()
        {
            lock (behaviours)
            {
                behaviours.RemoveAll(b => b.destroyed);
                return behaviours.ToArray();
            }
        }

        /// <summary>Runs one frame: Start for new behaviours, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, end-of-frame work.</summary>
        public static void Frame()
        {
            MainThread = Thread.CurrentThread;
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;

            foreach (Behaviour b in Live())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Call("Start"); }
            Each("FixedUpdate");
            StepCoroutines(Coroutine.Phase.Fixed);
            Each("Update");
            StepCoroutines(Coroutine.Phase.Update);
            RunTimers();
            Each("LateUpdate");
            StepCoroutines(Coroutine.Phase.EndOfFrame);

            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
                if (d.Value <= Time.time) { destroys.Remove(d); d.Key.DestroyNow(); }
            if (pendingLevel >= 0) LoadLevelNow();
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>Runs frames until the condition holds or the real-time bound passes; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 30f)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds) return false;
                Frame();
                if (Time.frameCount % 8 == 0) Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Sends OnApplicationFocus to every active behaviour.</summary>
        public static void ApplicationFocus(bool focus) { Send("OnApplicationFocus", focus); }
        /// <summary>Sends OnApplicationPause to every active behaviour.</summary>
        public static void ApplicationPause(bool pause) { Send("OnApplicationPause", pause); }
        /// <summary>Sends OnApplicationQuit and saves PlayerPrefs, as the player does when it closes.</summary>
        public static void ApplicationQuit()
        {
            Send("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>Makes an inactive object, built by the host, a prefab: kept out of the scene, and active when instantiated.</summary>
        public static GameObject MakePrefab(GameObject template)
        {
            template.prefabActive = true;
            template.keptOnLoad = true;
            foreach (GameObject go in template.Hierarchy()) GameObject.all.Remove(go);
            return template;
        }

        /// <summary>Destroys every object and clears timers, time and logs: a new start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            lock (behaviours) behaviours.Clear();
            timers.Clear();
            destroys.Clear();
            pendingLevel = -1;
            Time.time = Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Application.loadedLevel = 0;
            Application.loadedLevelName = LevelNames[0];
            Application.isQuitting = false;
            Input.Reset();
            Resources.ClearRegistered();
            PlayerPrefs.Reload();
            Debug.Clear();
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Live())
                if (b.started && b.isActiveAndEnabled) b.Call(message);
        }

        static void Send(string message, object arg)
        {
            foreach (Behaviour b in Live())
                if (!b.destroyed && b.gameObject.activeInHierarchy) b.Call(message, arg);
        }

        static void StepCoroutines(Coroutine.Phase phase)
        {
            foreach (Behaviour b in Live())
                if (b is MonoBehaviour mb)
                    foreach (Coroutine c in mb.coroutines.ToArray()) c.Step(phase);
        }

        internal static void ScheduleDestroy(Object obj, float at) { destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void RemoveTimers(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                if (t.at > Time.time || !timers.Contains(t)) continue;
                if (t.repeat >= 0f) t.at += Math.Max(t.repeat, FrameTime); else timers.Remove(t);
                t.owner.Call(t.method);
            }
        }

        internal static void RequestLevel(int index)
        {
            if (index < 0 || index >= LevelNames.Length)
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            else pendingLevel = index;
        }

        // Destroys what is not kept, lets the host put the level's objects in place, then sends OnLevelWasLoaded.
        static void LoadLevelNow()
        {
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in GameObject.all.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) go.DestroyNow();
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
                if (d.Key.destroyed) destroys.Remove(d);
            Application.loadedLevel = level;
            Application.loadedLevelName = LevelNames[level];
            Debug.Log("Loaded level " + level + " (" + LevelNames[level] + ")");
            LevelLoader?.Invoke(level, LevelNames[level]);
            Send("OnLevelWasLoaded", level);
        }
    }
}
