// Stand-in for the Chartboost SDK (an ad service, not rebuilt): a cached interstitial is available
// until shown; showing is logged. CBDefines.cs is the game's own copy.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        public override string ToString() { return name; }
    }

    public class CBSettings
    {
        static readonly CBSettings instance = new CBSettings();
        public static CBSettings Instance { get { return instance; } }
        public string iOSAppId { get; private set; }
        public void SetIOSAppId(string id) { iOSAppId = id; }
        public void SetIOSAppSecret(string secret) { }
    }

    public class Chartboost : MonoBehaviour
    {
        static readonly HashSet<string> cached = new HashSet<string>();
        /// <summary>How many interstitials were shown, for a host to read.</summary>
        public static int ShownCount;

        public static void cacheInterstitial(CBLocation location) { cached.Add(location.ToString()); }
        public static bool hasInterstitial(CBLocation location) { return cached.Contains(location.ToString()); }

        public static void showInterstitial(CBLocation location)
        {
            if (!cached.Remove(location.ToString())) return;
            ShownCount++;
            Debug.Log("Chartboost interstitial shown at " + location);
        }
    }
}
