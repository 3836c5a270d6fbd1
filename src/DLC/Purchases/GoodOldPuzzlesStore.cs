/*
 * Declares the store catalog that Soomla reads through IStoreAssets. It holds two lifetime goods
 * bought through the market, both grouped in one category, and defines no currencies or currency
 * packs.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using Soomla;

namespace DLC.Purchases
{
    public class GoodOldPuzzlesStore : IStoreAssets
    {
        /// <summary>
        /// The item id and the market product id use the same string here.
        /// </summary>
        public static VirtualGood SET_MYIMAGES = new LifetimeVG(
            "MyImages",											// name
            "MyImages Picture Set",					// description
            "puzzles.feature.myimages",							// item id
            new PurchaseWithMarket("puzzles.feature.myimages", 1.99)	// the way this virtual good is purchased
        );

        public static VirtualGood NO_ADS = new LifetimeVG(
            "No Ads",											// name
            "No More Ads!",									// description
            "puzzles.feature.noads",							// item id
            new PurchaseWithMarket("puzzles.feature.noads", 100.99)		// the way this virtual good is purchased
        );



        /// <summary>
        /// The category refers to goods by item id, so it must stay in step with the ids declared
        /// above.
        /// </summary>
        public static VirtualCategory PACKAGES_CATEGORY = new VirtualCategory(
            "Picture Sets", new List<string>() { SET_MYIMAGES.ItemId, NO_ADS.ItemId }
        );

        public int GetVersion()
        {
            return _version;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { };
        }

        public VirtualGood[] GetGoods()
        {
            return (new VirtualGood[] { SET_MYIMAGES, NO_ADS });
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] { };
        }

        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[] { PACKAGES_CATEGORY };
        }

        /// <summary>
        /// Catalog version handed to the store through GetVersion.
        /// </summary>
        private int _version = 7;
    }
}
