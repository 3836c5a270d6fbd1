/*
 * Describes a single purchasable content item parsed from a JSON node. It exposes the same getters
 * as the subscription item, so both can be handled through one interface. Its product ID links it
 * to a picture set and to a store price, and Update merges in a newer version of the same item.
 */
using DLC;
using SimpleJSON;
using System;

namespace DLC
{
    public class TradingItem : TradingITemInterface
    {
        public string ItemID = string.Empty;
        public int Version;
        public string Name = string.Empty;
        public string Description = string.Empty;
        public string ProductID = string.Empty;
        public float Cost;
        /// <summary>
        /// Read from JSON but never copied by Update.
        /// </summary>
        public bool IsAvailable;

        public TradingItem()
        {
        }

        public TradingItem(JSONNode jsonNode)
        {
            ItemID = (string) jsonNode["item_id"];
            Version = jsonNode["version"].AsInt;
            ProductID = (string) jsonNode["product_id"];
            Name = (string) jsonNode["name"];
            Description = (string) jsonNode["description"];
            Cost = jsonNode["purchase_cost"].AsFloat;
            IsAvailable = jsonNode["available"].AsBool;
        }

        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(ItemID)
                       && !string.IsNullOrEmpty(ProductID)
                       && Cost > 0;
            }
        }

        public string LocalizedCost
        {
            get
            {
                // When a ProductID is set, the plugin instance is called directly. An empty result
                // falls back to "$" plus Cost, e.g. a Cost of 0.99 gives "$0.99".
                if (!string.IsNullOrEmpty(ProductID))
                {
                    string localizedCost = UnityPluginsPurchase.Instance.getCost(ProductID);
                    return string.IsNullOrEmpty(localizedCost) ? "$" + Cost.ToString() : localizedCost;
                }

                return string.Empty;
            }
        }

        public PictureSet SinglePictureSet
        {
            // Looks up the picture set that shares this item's ProductID again on every read.
            get { return Content.GetPictureSetByProductID(ProductID); }
        }

        /// <summary>
        /// Only a strictly higher incoming Version overwrites the data. ItemID and IsAvailable are
        /// kept from this item.
        /// </summary>
        public void Update(TradingItem tradingItem)
        {
            if (Version < tradingItem.Version)
            {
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
            // Separates one-off items from SubscriptionItem, which returns true here.
            return false;
        }

        public override string ToString()
        {
            return ProductID;
        }
    }
}
