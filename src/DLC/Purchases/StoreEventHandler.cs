/*
 * Connects Soomla store events to the game. The constructor subscribes the handlers, which turn
 * purchases, refunds, cancellations and restores into inventory changes and UI messages. A bought
 * or restored bundle grants each item it contains, and each granted item may remove ads, unlock a
 * picture set or ask for a download. StoreUpdateService builds catalog goods from the Content
 * trading items and refreshes market prices; the refreshed items come back through
 * onMarketItemsRefreshFinished.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Soomla.Store;
using Soomla;

namespace DLC.Purchases
{
    public class StoreEventHandler
    {
        public StoreEventHandler()
        {
            // Subscription happens only here, so constructing more than one handler makes each
            // event run once per instance.
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketRefund += onMarketRefund;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
            StoreEvents.OnItemPurchased += onItemPurchased;

            StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;

            StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
            StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
        }

        private static string getVirtualItemProductID(PurchasableVirtualItem pvi)
        {
            // This compares the exact type. Only a purchase type that is exactly
            // PurchaseWithMarket yields a product id; any other type, including a derived one,
            // gives null.
            if (pvi.PurchaseType.GetType() == typeof(PurchaseWithMarket))
            {
                PurchaseWithMarket pm = (PurchaseWithMarket)pvi.PurchaseType;
                return pm.MarketItem.ProductId;
            }
            return null;
        }

        public static void StartPurchase(string productID)
        {
            // Translates the market product id into the store item id that BuyItem expects.
            PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId(productID);
            StoreInventory.BuyItem(pvi.ItemId);
        }

        public void onMarketItemsRefreshFinished(List<MarketItem> items)
        {
            // Each refreshed market item triggers an UpdateCost message carrying its product id,
            // so listeners can re-read the price.
            foreach (MarketItem tradingItem in items)
                UIManager.TransmitMessage("UpdateCost", tradingItem.ProductId, SendMessageOptions.DontRequireReceiver);
        }

        public void onUnexpectedStoreError(int errorCode)
        {
            SoomlaUtils.LogError("StoreEventHandler", "error with code: " + errorCode);
            // The UI is told to cancel without a product id, because an error code names no item.
            UIManager.Instance.PurchaseCancelled();
        }

        public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            //Must be empty!!!
        }

        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            // The product id is null for items not bought through the market, and the UI then
            // receives null.
            UIManager.Instance.PurchaseCancelled(getVirtualItemProductID(pvi));
        }

        public void onMarketRefund(PurchasableVirtualItem pvi)
        {
            // Removes one unit of the refunded item from inventory.
            StoreInventory.TakeItem(pvi.ItemId, 1);
        }

        /// <summary>
        /// A bundle first grants its contained items silently; the bought item itself is then
        /// handled loudly, with analytics and a rebuild.
        /// </summary>
        public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
        {
            var productID = getVirtualItemProductID(pvi);
            // For an item that is not a bundle, no bundle is found here, so only the next call has
            // any effect.
            _purchaseBundle(pvi, true);
            _purchaseItem(pvi, false);
            UIManager.HidePurchaseDialog(productID);
        }

        public void onContentLoaded()
        {
            foreach (StoreBundle bundle in Content.Bundles.Values)
            {
                // Each bundle whose trading item has a positive balance has its contents granted
                // again, silently, so owned bundles unlock their sets after a load or restore.
                if (StoreInventory.GetItemBalance(bundle.TradingItem.ItemID) > 0)
                {
                    _purchaseBundle(bundle.TradingItem.ProductID, true);
                }
            }
        }

        private void _purchaseBundle(string productID, bool silent)
        {
            PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId(productID);
            _purchaseBundle(pvi, silent);
        }

        private void _purchaseBundle(PurchasableVirtualItem pvi, bool silent)
        {
            // Non-bundle items find no bundle and are skipped. Each contained trading item gets
            // one unit and is then handled like a single purchase, with the same silent flag.
            var bundle = Content.GetBundleByTradingItemID(pvi.ItemId);
            if (bundle != null)
            {
                foreach (TradingItem tradingItem in bundle.TradingItems)
                {
                    PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(tradingItem.ProductID);
                    StoreInventory.GiveItem(item.ItemId, 1);
                    _purchaseItem(item, silent);
                }
            }
        }

        private void _purchaseItem(PurchasableVirtualItem pvi, bool silent)
        {
			// Owning the no-ads good turns ads off right away, before any picture-set handling.
			if (pvi.ItemId.Equals(GoodOldPuzzlesStore.NO_ADS.ItemId)) {
				AdsDestroyer.destroyAds();
			}

            var productID = getVirtualItemProductID(pvi);
            // Only items that map to a picture set go on past this point.
            var package = Content.GetPictureSetByProductID(productID);
            if (package != null)
            {
                package.UpdateStatus();
                // A set that can be downloaded but whose files are missing asks the UI, by alias,
                // to start a download.
                if (package.CouldBeDownloaded && !package.FilesFound)
                {
                    UIManager.Instance.DownloadRequired(package.Alias);
                }

                UIManager.TransmitMessage("UpdatePackageStatus", package, SendMessageOptions.DontRequireReceiver);

                // Silent grants from bundles and restores skip analytics and the package rebuild;
                // a direct purchase does both.
                if (!silent)
                {
                    FlurryLogger.LogPackageEventInFlurry(package.Name, FlurryLogger.PackageEvent.PURCHASED);
                    UIManager.Instance.RebuildPackage();
                }
            }
        }

        public void onGoodEquipped(EquippableVG good)
        {
        }

        public void onGoodUnequipped(EquippableVG good)
        {
        }

        public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
        {
        }

        public void onBillingSupported()
        {
        }

        public void onBillingNotSupported()
        {
        }

        public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
        }

        public void onItemPurchaseStarted(PurchasableVirtualItem pvi)
        {
        }

        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
        }

        public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
        }

        public void onRestoreTransactionsStarted() { }

        public void onRestoreTransactionsFinished(bool success)
        {
            // Owned bundle contents are granted again first, then the outcome is reported to
            // listeners whether or not the restore succeeded.
            onContentLoaded();
            UIManager.TransmitMessage("StoreTransactionsRestorationComplete", success, SendMessageOptions.DontRequireReceiver);
        }

        public void onSoomlaStoreInitialized()
        {
        }

    }

    public static class StoreUpdateService
    {
		// Refresh or reload the prices of the MarketItems.
		// Check if the products are still valid, else disable them.
        public static void RefreshMarketItems()
        {
            try
            {				
                // Any exception from the refresh is logged and not rethrown, so the caller goes
                // on.
                SoomlaStore.RefreshMarketItemsDetails();
            }
            catch (Exception e)
            {
                Debug.LogException (e);
            }
        }

        public static void UpdateStore()
        {
            // Collects only new or renamed goods; the list is then passed to StoreInfo.Save.
            List<VirtualItem> virtualItem = new List<VirtualItem>();

            foreach (TradingItem tradingItem in Content.Instance.TradingItems.Values)
            {
                VirtualGood newVG = null;
                if (tradingItem.IsValid)
                {
                    newVG = new LifetimeVG(
                        tradingItem.Name,											// name
                        tradingItem.Description,									// description
                        tradingItem.ItemID,									// item id
                        new PurchaseWithMarket(tradingItem.ProductID, tradingItem.Cost)	// the way this virtual good is purchased
                        );

                    try
                    {
                        // A lookup that throws counts as missing and the good is added.
                        VirtualGood vg = StoreInfo.GetItemByItemId(tradingItem.ItemID) as VirtualGood;
                        // An existing good with the same name is left out, while a name change
                        // adds the new definition. For example, an item stored as "Set A" and now
                        // named "Set A2" is added.
                        if ((vg != null) && vg.Name != newVG.Name)
                            virtualItem.Add(newVG);
                    }
                    catch
                    {
                        virtualItem.Add(newVG);
                    }
                }
            }

            StoreInfo.Save(virtualItem, true);
        }
    }
}
