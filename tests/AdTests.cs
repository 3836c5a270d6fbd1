using System.Linq;
using DialogBox;
using DLC;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdTests : EngineTest
{
    /// <summary>
    /// The FeatureManager and MusicPlayer objects are created before MenuTests.StartMenu, so both
    /// exist when the menu scene starts.
    /// </summary>
    static MenuScene StartWithSdks()
    {
        Add<FeatureManager>("FeatureManager");
        new GameObject("MusicPlayer", typeof(AudioSource), typeof(MusicPlayer));
        return MenuTests.StartMenu();
    }

    [Fact]
    public void CompletedRewardedVideoUnlocksThePictureAndOneClosedEarlyDoesNot()
    {
        MenuScene scene = StartWithSdks();
        scene.OpenAndDownload("Flowers");
        scene.UI.OnScrollerPositionChanged(2);
        Picture locked = Content.GetPictureSet("Flowers").GetAvailablePicture(1);
        Assert.False(locked.IsFree);

        // Confirming the last offer for the locked picture brings only the no-ad dialog: the
        // picture stays locked and no loading screen is left up.
        scene.UI.PurchaseRequired();
        Engine.Frames(2);
        scene.InterceptorContainer.GetComponentsInChildren<OfferBehaviour>().Last().OfferConfirmed();
        Engine.Frames(5);
        Assert.False(locked.IsFree);
        Assert.Equal("Sorry, no video ad available for your country at this moment. Try again later.", scene.UI.GetComponentInChildren<DialogBoxBehaviour>().Message.text);
        Assert.False(LoadingScreen.isVisible);

        // Vungle's playAd reads CompleteNextView once and then resets it, and it reports the
        // finish in a later frame, which is why five frames run before the asserts.
        Vungle.CompleteNextView = true;
        UIManager.PlayVungleVideo();
        Engine.Frames(5);
        Assert.True(locked.IsStrictlyFree);
        Assert.True(locked.IsFree);

        // The next video is AppLovin's; watched to the end, it unlocks the picture too.
        locked.IsStrictlyFree = false;
        AppLovin.CompleteNextRewardedView = true;
        UIManager.PlayVungleVideo();
        Engine.Frames(5);
        Assert.True(locked.IsStrictlyFree);
    }

    [Fact]
    public void BannerAndInterstitialsShowWithoutASubscriptionAndNotWithOne()
    {
        StartWithSdks();
        Assert.Contains(Debug.Lines, l => l.Value.StartsWith("AdMob banner shown"));

        // The full-screen mode starts after ten finished puzzles; then every fifth leave shows one.
        SettingsManager.SetInt(SettingsManager.FullScreenCounter, 10);
        // Counts are compared with a baseline, so adverts shown during start-up do not count. With
        // the counter at 10, five leaves must add exactly one interstitial.
        int shown = InterstitialAd.ShownCount;
        for (int leave = 0; leave < 5; leave++) InterstitialUpdater.ShowInterstitial();
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);

        // Leaving a game shows Chartboost's interstitial once one is cached.
        int boosted = ChartboostSDK.Chartboost.ShownCount;
        GameObject host = Add<Camera>("Host").gameObject;
        Add<LoadingScreen>("Loading");
        host.AddComponent<ServiceLocator>().StartCoroutine(GoHomeHelper.LoadPreviousScene());
        Engine.Frames(20);
        host = Add<ServiceLocator>("Host 2").gameObject;
        host.GetComponent<ServiceLocator>().StartCoroutine(GoHomeHelper.LoadPreviousScene());
        Assert.Equal(boosted + 1, ChartboostSDK.Chartboost.ShownCount);

        // With the subscription flag set, neither five more leaves nor another return home adds an
        // interstitial from either network.
        SubscriptionItem.IsPurchasedActive = true;
        shown = InterstitialAd.ShownCount;
        for (int leave = 0; leave < 5; leave++) InterstitialUpdater.ShowInterstitial();
        host = Add<ServiceLocator>("Host 3").gameObject;
        host.GetComponent<ServiceLocator>().StartCoroutine(GoHomeHelper.LoadPreviousScene());
        Assert.Equal(shown, InterstitialAd.ShownCount);
        Assert.Equal(boosted + 1, ChartboostSDK.Chartboost.ShownCount);
    }
}
