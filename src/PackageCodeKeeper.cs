/*
 * Stores the last package code through SettingsManager under a fixed key, behind a static
 * property, and resets it to empty when the application quits. A single instance survives scene
 * loads, and later copies destroy themselves.
 */
using UnityEngine;

public class PackageCodeKeeper : MonoBehaviour
{
    private const string PACK_KEY = "package_code";

    private static PackageCodeKeeper Instance;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
    }

    public static string LastPackageCode
    {
        get
        {
            return GetPackageCode();
        }
        set
        {
            UpdatePackageCode(value);
        }
    }

    private static string GetPackageCode()
    {
        return SettingsManager.GetString(PACK_KEY);
    }

    private static void UpdatePackageCode(string value)
    {
        SettingsManager.SetString(PACK_KEY, value);
    }

    private void OnApplicationQuit()
    {
        LastPackageCode = string.Empty;
    }
}
