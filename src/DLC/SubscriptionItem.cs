/*
 * Describes the subscription product, built either with defaults or from a JSON node, and exposes
 * it through the same getters as other trading items. Whether the subscription was bought is
 * stored globally in settings rather than per instance, so every instance reports the same
 * purchase state. Update copies newer data over older data by comparing version numbers. Two
 * static handlers react to a purchase or to the subscription ending by adjusting banners, ads and
 * layout.
 */
using System;
using DLC;
using SimpleJSON;
using UnityEngine;

namespace DLC
{
    public class SubscriptionItem : TradingITemInterface
    {
        public bool isActive;
        public string ItemID = "puzzles.subscription";
        public string ProductID = "puzzles.subscription";
        public string Name = string.Empty;
        public string Description = string.Empty;
        /// <summary>
        /// Starting at -1 means any incoming item with Version 0 or higher counts as newer in
        /// Update.
        /// </summary>
        public int Version = -1;
        public float Cost = 2.99f;

        public SubscriptionItem()
        {
        }

        public SubscriptionItem(JSONNode jsonNode)
        {
            // The JSON constructor overwrites every field, including ItemID and Cost, so the
            // defaults above apply only to the parameterless constructor.
            isActive = jsonNode["active"].AsBool;
            ItemID = (string) jsonNode["item_id"];
            Version = jsonNode["version"].AsInt;
            ProductID = (string) jsonNode["product_id"];
            Name = (string) jsonNode["name"];
            Description = (string) jsonNode["description"];
            Cost = jsonNode["purchase_cost"].AsFloat;
        }

        /// <summary>
        /// Backed by one settings key, so the value is shared by all instances and survives between
        /// sessions.
        /// </summary>
        public static bool IsPurchasedActive
        {
            get { return SettingsManager.GetBoolean(SettingsManager.SUBSCRIPTION_ITEM_PURCHASED, false); }
            set { SettingsManager.SetBoolean(SettingsManager.SUBSCRIPTION_ITEM_PURCHASED, value); }
        }

        /// <summary>
        /// A Cost of 0 or less makes the item invalid even when both IDs are set.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(ItemID)
                       && !string.IsNullOrEmpty(ProductID)
                       && Cost > 0;
            }
        }

        public bool IsPurchasedWithMarket
        {
            // Reads the shared settings flag, not this instance's isActive field.
            get { return IsPurchasedActive; }
        }

        public string LocalizedCost
        {
            get
            {
                // Asks the purchase plugin for the store price, and if it returns empty, falls
                // back to a dollar sign plus Cost, e.g. "$2.99". An empty ProductID, a null plugin
                // instance or an exception from the plugin all end at the empty string below, the
                // exception after it is logged.
                if (!string.IsNullOrEmpty(ProductID))
                {
                    if (UnityPluginsPurchase.Instance != null)
                    {
                        try
                        {
                            string localizedCost = UnityPluginsPurchase.Instance.getCost(ProductID);
                            return string.IsNullOrEmpty(localizedCost) ? "$" + Cost.ToString() : localizedCost;
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("Error localized cost " + ex);
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Only a strictly higher incoming Version replaces the data, so equal versions leave the
        /// item unchanged. ItemID is never copied, so the item keeps its identity.
        /// </summary>
        public void Update(SubscriptionItem tradingItem)
        {
            if (Version < tradingItem.Version)
            {
                isActive = tradingItem.isActive;
                ProductID = tradingItem.ProductID;
                Name = tradingItem.Name;
                Description = tradingItem.Description;
                Cost = tradingItem.Cost;
                Version = tradingItem.Version;
            }
        }

        public string getItemID()
        {
            return ItemID;
        }

        public string getName()
        {
            return Name;
        }

        public string getDescription()
        {
            return Description;
        }

        public int getVersion()
        {
            return Version;
        }

        public float getCost()
        {
            return Cost;
        }

        public string getLocalizedCost()
        {
            return LocalizedCost;
        }

        public string getProductId()
        {
            return ProductID;
        }

        public bool isForSubscription()
        {
            return true;
        }

        public override string ToString()
        {
            return ProductID;
        }

        /// <summary>
        /// Handles a completed subscription purchase. It shows the banner for the product when the
        /// UI exists, passes true, true to the content purchase callback, hides the purchase
        /// dialog, removes ads and repositions the layout.
        /// </summary>
        public static void OnSubscriptionItemPurchased(string ProductID)
        {
            if (UIManager.Instance != null)
            {
                UIManager.Instance.BuyBanner(ProductID);
            }

            Content.Instance._onpurchaseItem(true, true);
            UIManager.HidePurchaseDialog(string.Empty);
            AdsDestroyer.destroyAds();
            RectTransformChanger.ChangePosition();
        }

        /// <summary>
        /// Repositions the layout, shows the ad banner again and refreshes the subscribe button.
        /// </summary>
        public static void OnSubscriptionItemEnded()
        {
            RectTransformChanger.ChangePosition();
            ManagerAdMob.ShowBanner();
            SubscribeButtonBehavior.UpdateButtonState();
        }
    }
}
