// Stand-in for the Flurry analytics plug-in (an analytics service, not rebuilt): a session starts at
// once and events are logged. PublicDefs.cs is the game's own copy.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public interface IAnalytics
    {
        void SetLogLevel(LogLevel level);
        void StartSession(string iOSApiKey, string androidApiKey);
        EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters);
    }

    public sealed class Flurry : MonoSingleton<Flurry>, IAnalytics
    {
        LogLevel logLevel;
        bool session;

        public void SetLogLevel(LogLevel level) { logLevel = level; }

        public void StartSession(string iOSApiKey, string androidApiKey)
        {
            session = true;
            Debug.Log("Flurry session started");
        }

        public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            if (!session) return EventRecordStatus.Failed;
            if (logLevel != LogLevel.None)
                Debug.Log("Flurry event " + eventName + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
            return EventRecordStatus.Recorded;
        }
    }
}
