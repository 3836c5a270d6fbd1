/*
 * Checks whether the subscription item is purchased and active. Only in that case does it call the
 * interstitial, banner-updater and AdMob teardown routines.
 */
using UnityEngine;
using DLC;

public static class AdsDestroyer
{
	public static bool isNoAdsPurchased()
	{
        return SubscriptionItem.IsPurchasedActive;
	}
	public static void destroyAds()
	{
		if (isNoAdsPurchased())
		{
			MMADVT.destroyInterStitial();
			AndroidBannerUpdater.DestroyBannerUpdater();
			ManagerAdMob.DestroyAllAds();
		}
	}
}
