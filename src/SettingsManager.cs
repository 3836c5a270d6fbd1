/*
 * Wraps Unity PlayerPrefs with named keys and typed accessors for the statistics and other game
 * code. Booleans are stored as ints, 1 for true and 0 for false, and every write calls
 * PlayerPrefs.Save at once. Reads check HasKey first and return a default for a missing key: 0, an
 * empty string, or the supplied boolean default.
 */
using UnityEngine;

public static class SettingsManager
{
    public static string isMusicMuted = "music_muted";
	public static string lastUsedMode = "last_used_mode";
    public static string isPackagesPreprocessed = "is_packages_preprocessed";
    public static string packagesVersion = "packages_version";
    public static string isMusicLoop = "music_loop";
    public static string CurrentSong = "current_song";
    public const string LastPackageCode = "package_code";
    public const string IsRotationEnabled = "is_rotation_enabled";

    public static string IsFirstGameRun = "is_first_game_run";
	public static string IsCoinsRewarded = "is_coins_rewarded";
    public static string IsEmbededPackageOpen = "is_embeded_package_open";
    public static string FirstGameRunDate = "first_game_run_date";
    public static string WasPurchase = "was_purchase";
    public static string PurchaseWindowExpired = "purchase_window_expired";
    public static string InGameTime = "in_game_time";
    public static string IsFirstPurchaseSend = "is_first_purchase_send";
    public const string FACEBOOK_INSTALL_EVENT_TRACKED = "install_facebook";

	public const string ShowsFirstTimeFullscreen = "Shows_First_Fullscreen";
	public const string FullScreenCounter = "FullScreen_Counter";
	public const string IS_APP_ALREADY_RUNNING = "IS_APP_ALREADY_RUNNING";
	public const string SUBSCRIPTION_ITEM_PURCHASED = "Subscription_Item_Purchases";
	public const string DAYLY_BONUS_DATE_STORAGE = "Dayly_Bonus_Date_Storage";

    public const string GamesCompleted = "games_completed";
    public const string AppRunningCount = "app_running_count";
	public const string TUTORIAL_MODE = "tutorial_mode";
	public const string storeTutorialCompleted = "store_tutorial_completed";

    /// <summary>
    /// On a fresh install the version reads 0 and the flag reads false, so this returns false for
    /// any version.
    /// </summary>
    public static bool isPackagesInActualState(int version)
    {
        return GetInt(packagesVersion) == version && GetBoolean(isPackagesPreprocessed);
    }

    public static bool HasKey(string key)
    {
        bool hasKey = PlayerPrefs.HasKey(key);
        return hasKey;
    }

    public static void SetBoolean(string key, bool val)
    {
        int intVal = val ? 1 : 0;
        SetInt(key, intVal);
    }

    public static bool GetBoolean(string key, bool defaultValue = false)
    {
        if (HasKey(key))
        {
            // Any nonzero int counts as true, so a 2 written through SetInt also reads as true.
            return GetInt(key) != 0;
        }
        return defaultValue;
    }

    public static void SetInt(string key, int val)
    {
        PlayerPrefs.SetInt(key, val);
        // Saving on every write means GameTime causes a save each second while it counts.
        Save();
    }

    public static void SetString(string key, string val)
    {
        PlayerPrefs.SetString(key, val);
        Save();
    }

    public static string GetString(string key)
    {
        if (HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        else
        {
            // Callers get an empty string for a missing key, so PurchaseIn48Hours creates its date
            // before it reads.
            return string.Empty;
        }
    }

    public static int GetInt(string key)
    {
        if (HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        else
        {
            return 0;
        }
    }

    private static void Save()
    {
        PlayerPrefs.Save();
    }
}
