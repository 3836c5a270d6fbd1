using UnityEngine;
using DLC;
using Claw.Android;

/// <summary>
/// Persistent singleton that decides when interstitials show, with all counters kept in static
/// fields.
/// </summary>
public class InterstitialUpdater : MonoBehaviour {

    public static int FullScreenCounter = 5;
    private static InterstitialUpdater Instance;

    

    private enum INTERSTITIAL_MODE
    {
        ADMOB,
        MMEDIA
    }

    private static INTERSTITIAL_MODE CurrrentInterstitialMode;

    /// <summary>
    /// The mode turns on once the saved counter equals exactly 10.
    /// </summary>
    public static bool IsHellFullScreenModeOn
    {
        get
        {
            return SettingsManager.GetInt(SettingsManager.FullScreenCounter) == 10;
        }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
    }

    /// <summary>
    /// Cycles 1 to 5 and wraps from 5 to 1, e.g. 3, 4, 5, 1.
    /// </summary>
    private static void IncreaseFullScreenCounter()
    {
        if (FullScreenCounter == 5)
            FullScreenCounter = 1;
        else
            FullScreenCounter++;
    }

    public static void ShowInterstitial()
    {
        Debug.Log("IS PUZZLE FINISHED = " + Puzzle.IsPuzzleFinished);

        // A no-ads purchase skips everything, including the counting.
        if (AdsDestroyer.isNoAdsPurchased())
        {
            Debug.Log("IS NO ADS PURCAHSED");
            return;
        }

        // Shows an ad when the mode is on and the counter is at 5, or when a puzzle is finished in
        // the puzzle scene.
        if ((IsHellFullScreenModeOn && FullScreenCounter == 5) || (IsHellFullScreenModeOn && Application.loadedLevel == (int)GlobalConst.SceneName.LevelScene && Puzzle.IsPuzzleFinished))
        {
            Debug.Log("CALLED SHOW ADS !!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            changeInterstitialQueue();
        }




        // Before the mode is on, each finished puzzle in the puzzle scene with a connection adds 1,
        // and the tenth turns the mode on.
        if (Application.loadedLevel == (int)GlobalConst.SceneName.LevelScene && InternetStatus.isInternetConnectionPossibleExists() && !IsHellFullScreenModeOn && Puzzle.IsPuzzleFinished)
        {
            SettingsManager.SetInt(SettingsManager.FullScreenCounter, SettingsManager.GetInt(SettingsManager.FullScreenCounter) + 1);
        }

        // The counter advances after the show check, so starting from 5 an ad shows on every fifth
        // call.
        if(IsHellFullScreenModeOn)
            IncreaseFullScreenCounter();
    }

    private static void changeInterstitialQueue()
    { 
        {
                ManagerAdMob.ShowInterstitial();
            
        }
    }

   
}
