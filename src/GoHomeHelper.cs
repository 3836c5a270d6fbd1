/*
 * Coroutine that returns to the start scene: it records the game end, may show a home-screen
 * interstitial, shows the loading screen, sets the banner flag and loads after 0.4 seconds.
 */
using UnityEngine;
using System.Collections;

public static class GoHomeHelper
{
	public static IEnumerator LoadPreviousScene()
	{
        Assets.Scripts.Shared.Statistics.Statistics.TrackGameEnd();
		ShowCharBoost();
		BackButtonHelper.isBackSceneLoaded=true;

		LoadingScreen.Instance.ShowLoadingScreen();
        // The banner is wanted only below five full-screen ads, with no no-ads purchase, no active
        // subscription, and IsHellFullScreenModeOn true.
        BannerPuzzlesBehavior.needShow = InterstitialUpdater.FullScreenCounter < 5
            && !AdsDestroyer.isNoAdsPurchased() 
            && !DLC.SubscriptionItem.IsPurchasedActive
            && InterstitialUpdater.IsHellFullScreenModeOn;
        InterstitialUpdater.ShowInterstitial ();
		yield return new WaitForSeconds(0.4f);
		Application.LoadLevel ("start");
	}

	private static void ShowCharBoost()
	{
		var network = DLC.Content.GetNetwork ("charboost");
		if (network == null) {
			network = DLC.Content.GetNetwork ("chartboost");
		}

		if (network!=null && network.needDisplay && !AdsDestroyer.isNoAdsPurchased())
		{
            // With nothing cached, it requests an ad so a later visit can show one.
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen))
            {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen); 
			}
			else
			{
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen); 
			}
		}
	}
}
