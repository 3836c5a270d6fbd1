/*
 * Tests of buying and restoring the subscription through the simulated store: the locked pack's
 * offer, a purchase the store cancels, a paid purchase with its store price, a restore, a
 * subscription the store no longer holds and the gallery's free limit. UnityPurchasing.SetPaid and
 * SetPrice set up the store before the menu starts, and each store test waits for
 * UnityPluginsPurchase to report initialized before acting. Results are read from
 * SubscriptionItem.IsPurchasedActive, the Content picture sets, the dialog on the UI and the log
 * lines in Debug.Lines.
 */
using System.Linq;
using DialogBox;
using DLC;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : EngineTest
{
    /// <summary>
    /// Product id that the store is set up with and that appears in the purchase log line.
    /// </summary>
    const string Subscription = "com.example.puzzles.subscription";

    /// <summary>
    /// Starts the menu and opens the Flowers pack, which is locked until the subscription is
    /// active.
    /// </summary>
    static MenuScene OpenFlowers()
    {
        MenuScene scene = MenuTests.StartMenu();
        scene.OpenPack("Flowers");
        return scene;
    }

    /// <summary>
    /// The first dialog box under the menu's UI, or null when none is open.
    /// </summary>
    static DialogBoxBehaviour Dialog(MenuScene scene)
    {
        return scene.UI.GetComponentInChildren<DialogBoxBehaviour>();
    }

    [Fact]
    public void LockedPackLeadsToTheOfferThenTheSubscriptionBoxAndTheUnpaidStoreCancels()
    {
        MenuScene scene = OpenFlowers();
        Assert.True(Engine.RunUntil(() => UnityPluginsPurchase.Instance.IsInitialized, 5));

        // A purchase request for the locked pack first puts an offer naming the pack in the
        // interceptor container, and the back key then closes that panel.
        scene.UI.PurchaseRequired();
        Engine.Frames(2);
        OfferBehaviour offer = scene.InterceptorContainer.GetComponentInChildren<OfferBehaviour>();
        Assert.Equal("Get the Flowers set", ((UILabel)GetField(offer, "_text")).text);
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL, BackButtonHelper.CurrentState);

        // Confirming the offer removes it and opens the subscription dialog with its price.
        offer.OfferConfirmed();
        Engine.Frames(2);
        Assert.Null(scene.InterceptorContainer.GetComponentInChildren<OfferBehaviour>());
        DialogBoxBehaviour box = Dialog(scene);
        Assert.Equal("Every picture, no ads for only $2.99 !", box.Message.text);

        // The store is not set as paid here, so Yes ends in a UserCancelled failure: no
        // subscription, the pack still purchasable and the dialog closed.
        UICamera.Click(box.YesButton.gameObject);
        Engine.Frames(3);
        Assert.Contains(Debug.Lines, l => l.Value == "Purchase of " + Subscription + " failed: UserCancelled");
        Assert.False(SubscriptionItem.IsPurchasedActive);
        Assert.True(Content.GetPictureSet("Flowers").CouldBePurchased);
        Assert.Null(Dialog(scene));
    }

    [Fact]
    public void PaidSubscriptionUnlocksAndARestoreFindsIt()
    {
        UnityPurchasing.SetPaid(Subscription, true);
        // Set before the menu starts so the store reports this price when it initializes.
        UnityPurchasing.SetPrice(Subscription, "1,99 €");
        Add<Assets.Scripts.Shared.Statistics.Statistics>("Statistics");
        MenuScene scene = OpenFlowers();
        Assert.True(Engine.RunUntil(() => UnityPluginsPurchase.Instance.IsInitialized, 5));
        Assert.Equal("1,99 €", Content.Instance.subscriptionItems["sub1"].LocalizedCost);
        // The subscription shows the store's price; the trading item t1, whose price the test does
        // not set, reads $0.99.
        Assert.Equal("$0.99", Content.Instance.TradingItems["t1"].LocalizedCost);

        // This request goes straight to the subscription dialog, without the offer.
        scene.UI.PucrhaseRequiredForUnityIap();
        UICamera.Click(Dialog(scene).YesButton.gameObject);
        Engine.Frames(3);
        Assert.True(SubscriptionItem.IsPurchasedActive);
        Assert.False(Content.GetPictureSet("Flowers").CouldBePurchased);
        // With the subscription the pack is no longer for sale and its pictures are free.
        Assert.True(Content.GetPictureSet("Flowers").Pictures[1].IsFree);
        // The purchase reaches the statistics.
        Assert.True(SettingsManager.GetBoolean(SettingsManager.WasPurchase));
        // Exactly one purchase event is logged.
        Assert.Single(Debug.Lines, l => l.Value.StartsWith("Facebook event In_app_purchase"));

        // A restore reports success to the restore button.
        SubscriptionItem.IsPurchasedActive = false;
        // The label under the button receives the restore's result message.
        UIButton button = Add<UIButton>("Restore", scene.UI.transform);
        Add<UILabel>("Label", button.transform);
        RestorePurchasesButtonBehaviour restore = button.gameObject.AddComponent<RestorePurchasesButtonBehaviour>();
        restore.RestorePurchasesRequired();
        Engine.Frames(3);
        Assert.True(SubscriptionItem.IsPurchasedActive);
        Assert.Equal("Purchases restored successfully!", restore.GetComponentInChildren<UILabel>().text);
        // A restore is not a new purchase.
        Assert.Single(Debug.Lines, l => l.Value.StartsWith("Facebook event In_app_purchase"));
    }

    [Fact]
    public void SubscriptionTheStoreNoLongerHoldsEnds()
    {
        // Set before the store starts; once initialized, the store does not hold the subscription
        // and the flag is cleared.
        SubscriptionItem.IsPurchasedActive = true;
        MenuScene scene = MenuTests.StartMenu();
        Assert.True(Engine.RunUntil(() => UnityPluginsPurchase.Instance.IsInitialized, 5));
        Assert.False(SubscriptionItem.IsPurchasedActive);
    }

    [Fact]
    public void MyImagesAllowFiveFreePicturesWithoutASubscription()
    {
        // Pictures 1 to 5 are allowed, and 6 only with an active subscription.
        for (int picture = 1; picture <= 5; picture++) Assert.True(GalleryPurchasedInfo.isNewGameAllowed(picture));
        Assert.False(GalleryPurchasedInfo.isNewGameAllowed(6));
        SubscriptionItem.IsPurchasedActive = true;
        Assert.True(GalleryPurchasedInfo.isNewGameAllowed(6));
    }
}
