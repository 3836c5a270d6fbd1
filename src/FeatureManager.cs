/*
 * Sets up the per-store SDKs once at startup: if the inspector asks, it wipes saved preferences,
 * then waits one fixed-update step and makes this object persist across scenes. The build chosen
 * in the inspector picks one setup method, which writes ids and flags into static helpers and
 * registers each SDK in the shared UsedFeature dictionary. Each entry wraps a prefab path whose
 * prefab is created only when the feature is initialized. After all features are initialized, the
 * chosen build and the banner flag are copied into static fields that other code reads.
 */
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;

public class FeatureManager : MonoBehaviour
{
    /// <summary>
    /// Null until Start has passed its fixed-update wait, which is why IsShowQuitDialog checks it
    /// before reading the flag.
    /// </summary>
    public static FeatureManager sharedInstance;

    /// <summary>
    /// Read only once, at the end of Start, where it is copied into BannerCongratulationsBehaviour,
    /// so changing it afterwards has no effect there.
    /// </summary>
    public bool ShowBanner;

    [SerializeField]
    private bool showQuitDialog;

    [SerializeField]
    private bool DeleteAllData;

    public bool showHeart;

    /// <summary>
    /// Set in the inspector; it alone decides which setup branch runs in _prepareFeatureList.
    /// </summary>
    [SerializeField]
    private AVAILABLE_VERSIONS CurrentVersion;
    /// <summary>
    /// Until Start finishes, this holds the enum's default, which is its first member,
    /// YOUR_JIGSAW_PUZZLES_ANDROID, whatever the inspector says.
    /// </summary>
    public static AVAILABLE_VERSIONS CurrentPuzzlesVersion;

    /// <summary>
    /// Static and filled with Add. Running a setup a second time in the same process throws on the
    /// duplicate keys.
    /// </summary>
    public static Dictionary<AVAILABLE_SDK, IFeature> UsedFeature = new Dictionary<AVAILABLE_SDK, IFeature>();

    /// <summary>
    /// Keys of UsedFeature; a setup method may add each key at most once.
    /// </summary>
    public enum AVAILABLE_SDK
    {
        FACEBOOK,
        CHARBOOST,
        VUNGLE,
        ONE_SIGNAL,
        GATE_SERVICE,
        NICE_ADVT_SDK,
        IAD,
        APP_FLYER,
        FLURRY,
        ADMOB,
        ANDROID_BANNER_UPDATER,
        APPLOVIN,
        VIDEO_REWARDED_UPDATER,
    }

    public enum AVAILABLE_VERSIONS
    {
        YOUR_JIGSAW_PUZZLES_ANDROID,
        YOUR_JIGSAW_PUZZLES_AMAZON,
        YOUR_JIGSAW_PUZZLES_IOS
    }

    /// <summary>
    /// A static accessor, so callers need no scene reference; before startup completes it answers
    /// false.
    /// </summary>
    public static bool IsShowQuitDialog()
    {
        if (sharedInstance == null)
        {
            return false;
        }

        return sharedInstance.showQuitDialog;
    }

    /// <summary>
    /// Saved data is wiped before anything else reads it. sharedInstance is set only after the
    /// fixed-update wait, so IsShowQuitDialog returns false until then.
    /// </summary>
    IEnumerator Start()
    {
        ClearSavedData();
        yield return new WaitForFixedUpdate();

        // Keeps this object, and so sharedInstance, alive across scene loads.
        DontDestroyOnLoad(this);
        sharedInstance = this;
        // Registration must come before _initialization, which only walks what is already in
        // UsedFeature.
        _prepareFeatureList();
        _initialization();
        // Published only after every SDK has been initialized.
        CurrentPuzzlesVersion = CurrentVersion;

        // Copied only after the features have been initialized, so BannerCongratulationsBehaviour
        // sees the inspector value only from this point on.
        BannerCongratulationsBehaviour.ShowBanner = ShowBanner;
    }

    /// <summary>
    /// An inspector toggle. While set, every launch erases all PlayerPrefs.
    /// </summary>
    private void ClearSavedData()
    {
        if (DeleteAllData)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Only the iOS and Google Android builds register features. Any other value leaves UsedFeature
    /// empty.
    /// </summary>
    private void _prepareFeatureList()
    {
        switch (CurrentVersion)
        {
            case AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS:
                SetupGoodOldPuzzlesIos();
                break;

            case AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID:
                SetupYourPuzzlesAndroid();
                break;
        }
    }

    private void SetupGoodOldPuzzlesAndroid()
    {
        SharingButtonBehavior.NeedDestroyMMSButton = false;
        SharingButtonBehavior.SetupPuzzlesText(AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID);
        UsedFeature.Add(AVAILABLE_SDK.FACEBOOK, GetExternalSDKFeature(AVAILABLE_SDK.FACEBOOK));

        UsedFeature.Add(AVAILABLE_SDK.ONE_SIGNAL, GetExternalSDKFeature(AVAILABLE_SDK.ONE_SIGNAL));

        AppsFlyerHelper.SetupAppsFlyer("YOUR_APPSFLYER_DEV_KEY", "com.example.jigsaw.classic.puzzles");
        UsedFeature.Add(AVAILABLE_SDK.APP_FLYER, GetExternalSDKFeature(AVAILABLE_SDK.APP_FLYER));

        VungleHelper.SetupVungleId("com.example.jigsaw.classic.puzzles", string.Empty);
        UsedFeature.Add(AVAILABLE_SDK.VUNGLE, GetExternalSDKFeature(AVAILABLE_SDK.VUNGLE));

        UsedFeature.Add(AVAILABLE_SDK.FLURRY, GetExternalSDKFeature(AVAILABLE_SDK.FLURRY));

        SetupNiceAdvt();

        ManagerAdMob.BannerAdUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        ManagerAdMob.InterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        UsedFeature.Add(AVAILABLE_SDK.ADMOB, GetExternalSDKFeature(AVAILABLE_SDK.ADMOB));

        UsedFeature.Add(AVAILABLE_SDK.ANDROID_BANNER_UPDATER, GetExternalSDKFeature(AVAILABLE_SDK.ANDROID_BANNER_UPDATER));

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        UsedFeature.Add(AVAILABLE_SDK.APPLOVIN, GetExternalSDKFeature(AVAILABLE_SDK.APPLOVIN));
        UsedFeature.Add(AVAILABLE_SDK.VIDEO_REWARDED_UPDATER, GetExternalSDKFeature(AVAILABLE_SDK.VIDEO_REWARDED_UPDATER));
    }

    private void SetupGoodOldPuzzlesIos()
    {
        // iOS sets this to true while both Android setups set it to false, and it is set before
        // SetupPuzzlesText runs for that build.
        SharingButtonBehavior.NeedDestroyMMSButton = true;
        AdsButtonBehavior.isAdsEnabled = true;
        SharingButtonBehavior.SetupPuzzlesText(AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS);

        // The Chartboost app id and secret go into CBSettings before the feature is registered,
        // and so before its prefab is created in _initialization.
        CBSettings.Instance.SetIOSAppId("YOUR_CHARTBOOST_APP_ID");
        CBSettings.Instance.SetIOSAppSecret("YOUR_CHARTBOOST_APP_SECRET");
        UsedFeature.Add(AVAILABLE_SDK.CHARBOOST, GetExternalSDKFeature(AVAILABLE_SDK.CHARBOOST));

        UsedFeature.Add(AVAILABLE_SDK.ONE_SIGNAL, GetExternalSDKFeature(AVAILABLE_SDK.ONE_SIGNAL));

        AppsFlyerHelper.SetupAppsFlyer("YOUR_APPSFLYER_DEV_KEY", "YOUR_IOS_APP_ID");
        UsedFeature.Add(AVAILABLE_SDK.APP_FLYER, GetExternalSDKFeature(AVAILABLE_SDK.APP_FLYER));

        // The Android setups pass an id as the first argument and leave the second empty, and iOS
        // does the opposite.
        VungleHelper.SetupVungleId(string.Empty, "YOUR_VUNGLE_IOS_APP_ID");
        UsedFeature.Add(AVAILABLE_SDK.VUNGLE, GetExternalSDKFeature(AVAILABLE_SDK.VUNGLE));

        UsedFeature.Add(AVAILABLE_SDK.FLURRY, GetExternalSDKFeature(AVAILABLE_SDK.FLURRY));

        ManagerAdMob.BannerAdUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        ManagerAdMob.InterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        UsedFeature.Add(AVAILABLE_SDK.ADMOB, GetExternalSDKFeature(AVAILABLE_SDK.ADMOB));

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        UsedFeature.Add(AVAILABLE_SDK.APPLOVIN, GetExternalSDKFeature(AVAILABLE_SDK.APPLOVIN));
        UsedFeature.Add(AVAILABLE_SDK.VIDEO_REWARDED_UPDATER, GetExternalSDKFeature(AVAILABLE_SDK.VIDEO_REWARDED_UPDATER));
    }

    /// <summary>
    /// Each helper, whether Vungle, AppsFlyer, AdMob or AppLovin, is configured before its feature
    /// is added. No prefab is created until _initialization, so every id is in place first.
    /// </summary>
    private void SetupYourPuzzlesAndroid()
    {
        SharingButtonBehavior.NeedDestroyMMSButton = false;
        SharingButtonBehavior.SetupPuzzlesText(AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID);

        VungleHelper.SetupVungleId("com.example.jigsawpuzzles", string.Empty);
        UsedFeature.Add(AVAILABLE_SDK.VUNGLE, GetExternalSDKFeature(AVAILABLE_SDK.VUNGLE));

        UsedFeature.Add(AVAILABLE_SDK.ONE_SIGNAL, GetExternalSDKFeature(AVAILABLE_SDK.ONE_SIGNAL));

        AppsFlyerHelper.SetupAppsFlyer("YOUR_APPSFLYER_DEV_KEY", "com.example.jigsawpuzzles");
        UsedFeature.Add(AVAILABLE_SDK.APP_FLYER, GetExternalSDKFeature(AVAILABLE_SDK.APP_FLYER));

        UsedFeature.Add(AVAILABLE_SDK.FLURRY, GetExternalSDKFeature(AVAILABLE_SDK.FLURRY));

        // This setting is not tied to any registered feature, so it is set even if an SDK prefab
        // is missing.
        AdsButtonBehavior.isAdsEnabled = true;

        SetupNiceAdvt();

        ManagerAdMob.BannerAdUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        ManagerAdMob.InterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        UsedFeature.Add(AVAILABLE_SDK.ADMOB, GetExternalSDKFeature(AVAILABLE_SDK.ADMOB));

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        UsedFeature.Add(AVAILABLE_SDK.APPLOVIN, GetExternalSDKFeature(AVAILABLE_SDK.APPLOVIN));
        UsedFeature.Add(AVAILABLE_SDK.VIDEO_REWARDED_UPDATER, GetExternalSDKFeature(AVAILABLE_SDK.VIDEO_REWARDED_UPDATER));
    }

    private void SetupNiceAdvt()
    {
    }

    /// <summary>
    /// Maps each SDK to its prefab path under Resources. An SDK without a case gets an empty path
    /// and therefore a null feature.
    /// </summary>
    private ExternalSDKFeature GetExternalSDKFeature(AVAILABLE_SDK CurrentSdk)
    {
        // The default branch and this initial value both leave an empty path, which
        // GenerateExternalSDKFeature turns into null.
        string path = string.Empty;
        switch (CurrentSdk)
        {
            case AVAILABLE_SDK.CHARBOOST:
                path = "Prefabs/Chartboost";
                break;

            case AVAILABLE_SDK.FACEBOOK:
                path = "Prefabs/FacebookSdk";
                break;

            case AVAILABLE_SDK.ONE_SIGNAL:
                path = "Prefabs/PushController";
                break;

            case AVAILABLE_SDK.NICE_ADVT_SDK:
                path = "Prefabs/NiceSdkBanner";
                break;

            case AVAILABLE_SDK.GATE_SERVICE:
                path = "Prefabs/GateServiceStarter";
                break;

            case AVAILABLE_SDK.IAD:
                path = "Prefabs/iAD_Shower";
                break;

            case AVAILABLE_SDK.VUNGLE:
                path = "Prefabs/Vungle";
                break;

            case AVAILABLE_SDK.APP_FLYER:
                path = "Prefabs/AppsFlyer";
                break;

            case AVAILABLE_SDK.FLURRY:
                path = "Prefabs/FlurryReporter";
                break;

            case AVAILABLE_SDK.ADMOB:
                path = "Prefabs/AdMob";
                break;

            case AVAILABLE_SDK.ANDROID_BANNER_UPDATER:
                path = "Prefabs/AndroidBannerUpdater";
                break;

            case AVAILABLE_SDK.APPLOVIN:
                path = "Prefabs/AppLovin";
                break;

            case AVAILABLE_SDK.VIDEO_REWARDED_UPDATER:
                path = "Prefabs/VideoRewardedUpdate";
                break;

            default:
                path = string.Empty;
                break;
        }

        return GenerateExternalSDKFeature(path);
    }

    /// <summary>
    /// The lambda captures path and the feature itself, so the prefab is resolved only when Init
    /// runs.
    /// </summary>
    private ExternalSDKFeature GenerateExternalSDKFeature(string path)
    {
        // An empty path returns null instead of a feature with nothing to load.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        ExternalSDKFeature sdkFeature = new ExternalSDKFeature();
        // SdKStorage is passed by ref, so it must be a field, and InstantiateSdk writes the
        // created GameObject straight into the feature. The variable sdkFeature is captured, so
        // the feature the lambda writes to is the same one returned below.
        sdkFeature.InitDelegate(() => InstantiateSdk(path, ref sdkFeature.SdKStorage));
        return sdkFeature;
    }

    /// <summary>
    /// A prefab missing from Resources is skipped without an error.
    /// </summary>
    private void InstantiateSdk(string path, ref GameObject SdkStorage)
    {
        // The asset is loaded twice, once to check that it exists and once to instantiate it. The
        // "as" cast leaves SdkStorage null if the asset is not a GameObject.
        if (Resources.Load(path) != null)
        {
            SdkStorage = Instantiate(Resources.Load(path)) as GameObject;
        }
    }

    /// <summary>
    /// Features start in dictionary order, which a Dictionary does not guarantee to be insertion
    /// order.
    /// </summary>
    private void _initialization()
    {
        foreach (IFeature feature in UsedFeature.Values)
        {
            // Each registered feature starts here, and any prefab it creates appears in the scene
            // at this point.
            feature.Init();
        }
    }
}
