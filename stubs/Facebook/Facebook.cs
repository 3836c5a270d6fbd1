// Stand-in for the Facebook SDK (an analytics and sign-in service, not rebuilt): Init completes at once;
// app events are logged, and LogAppEvent does not throw before Init.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string Description = "fb_description";
        public const string Success = "fb_success";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Debug.Log("Facebook ActivateApp"); }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string ps = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Facebook event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + ps);
        }
    }
}
