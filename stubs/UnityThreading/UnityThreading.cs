// Stand-in for the UnityThreading plug-in: CreateThread runs its action on a real worker thread, and
// Dispatcher.Dispatch runs an action on the main thread in the next frame and hands back a task a
// worker can wait on.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace UnityThreading
{
    public class ActionThread
    {
        readonly Thread thread;
        public ActionThread(Action<ActionThread> action)
        {
            thread = new Thread(() =>
            {
                try { action(this); }
                catch (Exception e) { Debug.LogException(e); }
            }) { IsBackground = true };
        }
        public void Start() { thread.Start(); }
        public bool Join(int milliseconds) { return thread.Join(milliseconds); }
    }

    public class Task
    {
        internal readonly ManualResetEventSlim done = new ManualResetEventSlim();
        public void Wait() { done.Wait(); }
    }

    public class Dispatcher
    {
        internal readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        public Task Dispatch(Action action)
        {
            var task = new Task();
            queue.Enqueue(() => { try { action(); } finally { task.done.Set(); } });
            return task;
        }
    }
}

public class UnityThreadHelper : MonoBehaviour
{
    static readonly UnityThreading.Dispatcher dispatcher = new UnityThreading.Dispatcher();
    static UnityThreadHelper instance;

    // The helper object that drains the queue lives on the main thread, created on first use there.
    static void EnsureHelper()
    {
        if (instance == null && Thread.CurrentThread == Engine.MainThread)
        {
            var go = new GameObject("[UnityThreadHelper]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UnityThreadHelper>();
        }
    }

    public static UnityThreading.Dispatcher Dispatcher { get { EnsureHelper(); return dispatcher; } }

    public static UnityThreading.ActionThread CreateThread(Action<UnityThreading.ActionThread> action)
    {
        EnsureHelper();
        var thread = new UnityThreading.ActionThread(action);
        thread.Start();
        return thread;
    }

    public static UnityThreading.ActionThread CreateThread(Action action) { return CreateThread(t => action()); }

    void Update()
    {
        while (dispatcher.queue.TryDequeue(out Action action))
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
