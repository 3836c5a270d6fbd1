/*
 * Queues URL downloads, keyed by source URL, and runs at most _maxActiveSlots of them at once from
 * the Unity frame loop. Each Update frame moves tasks from _scheduled to _active. It polls every
 * active task, and a task's taskFinished event calls Complete, which files it under _completed
 * (success, or attempts used up) or _failed. Later in the same frame, failed tasks are dropped
 * from _active and completed ones are disposed. A coroutine started in Start moves failed tasks
 * back to _scheduled every 60 seconds for another attempt.
 */
using Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace DLC.Downloader
{
    public class MonoDownloader : MonoSingleton<MonoDownloader>
    {
        /// <summary>
        /// A task whose CurrentAttempt exceeds this counts as finished. Each Start adds one
        /// attempt, so a URL gets up to six tries: after the sixth failure, 6 &gt; 5 sends it to
        /// _completed instead of _failed.
        /// </summary>
        public const int MAX_ATTEMPTS_TO_LOAD = 5;
        /// <summary>
        /// Keeps the retry coroutine looping; it is set in Start and is not cleared in this class.
        /// </summary>
        bool needWorkCorutine = false;
        [SerializeField]
        int _maxActiveSlots = 3;

        /// <summary>
        /// The dictionaries are keyed by source URL, so HasTask can check all four collections to
        /// keep one URL from being tracked twice.
        /// </summary>
        Dictionary<string, DownloaderTask> _scheduled = new Dictionary<string, DownloaderTask>();
        Dictionary<string, DownloaderTask> _active = new Dictionary<string, DownloaderTask>();
        List<string> _completed = new List<string>();
        Dictionary<string, DownloaderTask> _failed = new Dictionary<string, DownloaderTask>();

        public int ActiveSlots { get { return _active.Count; } }
        bool HasScheduledTasks { get { return _scheduled.Count > 0; } }
        public int TotalTasks { get { return ActiveSlots + _scheduled.Count + _failed.Count; } }

        /// <summary>
        /// Averages progress over every unfinished task. Active tasks add their WWW progress;
        /// scheduled and failed ones add zero but still count. For example, two active tasks at 0.5
        /// and 1.0 plus one scheduled task give 1.5 / 3 = 0.5. With no tasks it returns 0.
        /// </summary>
        public float Progress
        {
            get
            {
                float currentProgress = 0f;

                foreach (DownloaderTask task in _active.Values)
                {
                    currentProgress += task.Thread.progress;
                }

                int totalTasks = TotalTasks;

                if (totalTasks > 0)
                {
                    currentProgress /= totalTasks;
                }

                return currentProgress;
            }
        }

        void Start()
        {
            needWorkCorutine = true;
            StartCoroutine(AddFailedToShedule());
        }

        public DownloaderTask StartDownload(string from, string to, DownloaderTask.TaskFinished callback)
        {
            // A URL already queued, active, finishing or waiting for a retry is not queued again,
            // and the new callback is not attached to it.
            if (!HasTask(from))
            {
                // Create directory first
                Directory.CreateDirectory(Path.GetDirectoryName(to));

                DownloaderTask downloaderTask = new DownloaderTask(@from, to);

                _scheduled.Add(@from, downloaderTask);
                downloaderTask.taskFinished += Complete;
                downloaderTask.taskFinishedSucsess += callback;

                return downloaderTask;
            }
            // Returns null when the URL sits only in _completed or _failed, because getTask looks
            // in neither.
            return getTask(from);
        }

        DownloaderTask getTask(string key)
        {
            return _scheduled.ContainsKey(key) ? _scheduled[key] :
                 _active.ContainsKey(key) ? _active[key] : null;
        }

        void Update()
        {
            if (ActiveSlots > 0)
            {
                foreach (DownloaderTask task in _active.Values)
                {
                    task.Update();
                }
            }

            // StartTask moves one entry out of _scheduled, so this loop ends when slots are full
            // or the queue is empty.
            while (HasScheduledTasks && ActiveSlots < _maxActiveSlots)
            {
                StartTask(_scheduled.First().Value);
            }

            // Failed tasks leave _active here rather than in Complete. Complete runs from
            // task.Update inside the loop over _active.Values above, and that dictionary must not
            // change while it is being enumerated.
            foreach (DownloaderTask task in _failed.Values)
            {
                _active.Remove(task.From);
            }

            // Disposing a task drops its WWW and event handlers. Clearing _completed afterwards
            // means HasTask stops reporting the URL, so the same URL can be downloaded again
            // later.
            foreach(String key in _completed)
            {
                _active[key].Dispose();
                _active.Remove(key);
            }

            _completed.Clear();
        }

        void Complete(DownloaderTask task)
        {
            if (task.IsSuccesfull || (task.CurrentAttempt > MAX_ATTEMPTS_TO_LOAD))
            {
                _completed.Add(task.From);
                return;
            }
            _failed.Add(task.From, task);
        }

        /// <summary>
        /// Runs once right at Start and then every 60 seconds. Failed tasks go back to _scheduled
        /// with their attempt count kept, and Update restarts them as slots free up.
        /// </summary>
        IEnumerator AddFailedToShedule()
        {
            while (needWorkCorutine)
            {
                foreach (DownloaderTask task in _failed.Values)
                {
                    _scheduled.Add(task.From, task);
                }
                _failed.Clear(); 
                yield return new WaitForSeconds(60);
            }
        }

        void StartTask(DownloaderTask task)
        {
            if (ActiveSlots < _maxActiveSlots)
            {
                _scheduled.Remove(task.From);
                _active.Add(task.From, task);

                task.Start();
            }
        }

        public bool HasTask(string key)
        {
            return _active.ContainsKey(key) || _scheduled.ContainsKey(key) || _completed.Contains(key) || _failed.ContainsKey(key);
        }
    }
}
