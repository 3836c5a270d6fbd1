/*
 * Loads prefabs from Resources by feature. Each feature's resource path is resolved once and
 * cached in a dictionary for later loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PrefabsManager
{
    private static Dictionary<PREFABS_FEATURES, string> PrefabsStorage = new Dictionary<PREFABS_FEATURES, string>();

    public enum PREFABS_FEATURES
    {
        ALTERNATIVE_TOOLBAR
    }

    public static GameObject LoadPrefab(PREFABS_FEATURES feature)
    {
        try
        {
            AddPrefabToDictionary(feature);
            // A feature with no known path is absent from the dictionary, so this throws, and the
            // catch turns that into a null result.
            string path = PrefabsStorage[feature];
            // The as-cast yields null when nothing exists at the path or the asset is not a
            // GameObject.
            return Resources.Load(path) as GameObject;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static void AddPrefabToDictionary(PREFABS_FEATURES feature)
    {
        if (!PrefabsStorage.ContainsKey(feature))
        {
            GetPrefabPath(feature);
        }
    }

    private static void GetPrefabPath(PREFABS_FEATURES feature)
    {
        string path = string.Empty;
        switch (feature)
        {
            case PREFABS_FEATURES.ALTERNATIVE_TOOLBAR:
                path = "Prefabs/Toolbar/Alternative Toolbar Holder NGUI";
                break;

            default:
                break;
        }
        
        // Empty paths are not cached, so an unknown feature goes through the lookup again on every
        // call.
        if(!string.IsNullOrEmpty(path))
			PrefabsStorage.Add(feature, path);
    }
}
