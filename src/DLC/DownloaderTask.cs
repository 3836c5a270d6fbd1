/*
 * Wraps one WWW download from a URL to a local file path, with an attempt counter and two
 * completion events. Start counts an attempt and opens a fresh WWW request. The owner calls Update
 * each frame, and once the request is done or has an error, Update fires taskFinished (writing the
 * file first on success) and then taskFinishedSucsess. Dispose releases the request and detaches
 * every handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DLC
{
	public class DownloaderTask : IDisposable
	{
        public delegate void TaskFinished(DownloaderTask task);
        public event TaskFinished taskFinishedSucsess;
        public event TaskFinished taskFinished;

        private int _currentAttempt;
		public int CurrentAttempt{ get { return _currentAttempt;} }

		private string _from;
		public string From{ get { return _from;}} 

		private string _to;
		public string To{ get { return _to;}}

		private Dictionary<string, object> _parameters = new Dictionary<string, object>();
		public Dictionary<string, object> Parameters{ get { return _parameters;}}

		private WWW _www;

		public WWW Thread{ get { return _www;}}

		public bool Started { get { return _www != null;}}

		/// <summary>
		/// Done only when isDone is set and progress is exactly 1; always false before Start.
		/// </summary>
		public bool Completed { get { return (Started) ? (_www.isDone && _www.progress == 1f) : false; }}
		/// <summary>
		/// Reads _www directly, so it needs Start to have run; Update checks Started before using
		/// it.
		/// </summary>
		public bool Failed{ get { return !String.IsNullOrEmpty(_www.error); }}

		public bool IsSuccesfull{ get { return (Completed && String.IsNullOrEmpty(_www.error));}}

		public DownloaderTask(string from, string to)
		{
			_from = from;
			_to = to;
		}

		public void OnTaskFinished()
		{
			// The file is saved only when at least one taskFinished handler is attached.
			if (taskFinished != null)
			{
                if (IsSuccesfull)
                {
                    SaveTask();
                }

				taskFinished(this);
			}
		}

        void OnTaskFinishedSucsess()
        {
            if (taskFinishedSucsess != null)
            {
                // Fires on success and also when the sixth or a later attempt ends, so handlers
                // must check IsSuccesfull to tell a saved file from a download that was given up.
                if (IsSuccesfull || (_currentAttempt> 5))
                {
                    taskFinishedSucsess(this);
                }
            }
        }

		public void OnProgressChanged(float value)
		{
		}

		public DownloaderTask SetParameter(string key, object value)
		{
			if (!_parameters.ContainsKey(key))
			{
				_parameters.Add(key,value);
			}
			else
			{
				_parameters[key] = value;
			}
			return this;
		}

		public void SetParameters(Dictionary<string, object> parameters)
		{
			foreach (var key in parameters.Keys)
			{
				SetParameter(key, parameters[key]);
			}
		}

		public void Start()
		{
			_currentAttempt++;
			if (_www != null) _www.Dispose();
			_www = new WWW(_from);
		}

		public void Update()
		{
			if (Started)
			{
				if (Completed || Failed)
				{
					// This runs first so the file at To is written before taskFinishedSucsess
					// handlers run.
					OnTaskFinished();
                    OnTaskFinishedSucsess();
					return;
				}
				
				OnProgressChanged(_www.progress);
			}
		}

		void SaveTask()
		{
			if (Completed)
			{
				// Skips empty responses, so a zero-byte result never overwrites the target file.
				if (_www.bytesDownloaded > 0 && String.IsNullOrEmpty(_www.error))
				{
					File.WriteAllBytes(_to, _www.bytes);
					FileUtils.SetNoBackupFlag(_to);
				}
			}
		}

		public void Dispose()
		{
			_www.Dispose();
			_www = null;
			_parameters.Clear();

			taskFinishedSucsess = null;
			taskFinished = null;
		}

	}
}
