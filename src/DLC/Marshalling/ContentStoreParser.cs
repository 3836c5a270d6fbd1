/*
 * Reads a store JSON document into an existing Content model and syncs eleven of its collections,
 * from sections through networks. Each parse step builds objects from one JSON array and passes
 * each to the matching Content Add...ToInstance method. It then removes every entry from the
 * matching Content dictionary whose key did not appear in this JSON. The steps run in a fixed
 * order inside one try block. An exception in any step is logged and skips the remaining steps,
 * while changes made by earlier steps stay in the model.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

namespace DLC.Marshalling
{
    public static class ContentStoreParser
	{
		public const string KEY_SECTIONS = "sections";
		public const string KEY_TRADING_ITEMS = "trading_items";
		public const string KEY_BUNDLES = "bundles";
		public const string KEY_BANNERS = "banners";
		public const string KEY_PICTURE_SETS = "picture_sets";
		public const string KEY_SUBSCRIPTION = "subscription_items";
        public const string KEY_TRACKS = "soundtracks";
        public const string KEY_RIBBONS = "ribbons";
        public const string KEY_OFFERS = "offers";
        public const string KEY_DATE_FRAME = "timeframe";
        public const string KEY_VISIBILITY_DATE_FRAME = "visibility_timeframe";
        public const string KEY_FREE_DATE_FRAME = "free_timeframe";
        public const string KEY_SUPPRESS_STATUS_PAID = "suppress_paid_status";
        public const string KEY_HIDE_LOCKED = "hide_locked";
        public const string KEY_SHOW_LOCK_ICON = "show_lock_icon";
        public const string KEY_STRING_SETS = "string_sets";

        public const string KEY_NETWORKS = "networks";

        /// <summary>
        /// Returns the same model it was given, updated in place. With a null model, the first step
        /// that touches the model throws; the exception is logged and a new empty Content is
        /// returned instead.
        /// </summary>
        public static Content Parse(string jsonString, Content newContentModel)
		{
			try
			{
				JSONNode contentStoreModel = JSON.Parse(jsonString);

				parseStoreSection(contentStoreModel, newContentModel);
				parseStoreBanners(contentStoreModel, newContentModel);
				parseTradingItems(contentStoreModel, newContentModel);
				parseBundles(contentStoreModel, newContentModel);
                parseSubscriptionItem(contentStoreModel, newContentModel);
                parseOffers(contentStoreModel, newContentModel);
                parseRibbons(contentStoreModel, newContentModel);
                parsePictureSets(contentStoreModel, newContentModel);
                parseTracks(contentStoreModel, newContentModel);
                parseStringSets(contentStoreModel, newContentModel);
                parseNetworks(contentStoreModel, newContentModel);
            }
            catch (Exception e)
			{
				Debug.LogException(e);
			}

			return (newContentModel!=null)? newContentModel : new Content();
		}


        static void parseStringSets(JSONNode contentStoreModel, Content newContentModel)
        {
            // String sets are keyed by SetId. A repeated SetId makes Dictionary.Add throw
            // ArgumentException, which ends this step and every later step through Parse's catch.
            JSONArray stringSetsArray = contentStoreModel[KEY_STRING_SETS].AsArray;
            Dictionary<string, StringSets> tempStringSetsDictionary = new Dictionary<string, StringSets>();

            foreach (JSONNode stringSetsNode in stringSetsArray)
            {
                StringSets newStringSets = new StringSets(stringSetsNode);
                tempStringSetsDictionary.Add(newStringSets.SetId, newStringSets);
                newContentModel.AddStringSetToInstance(newStringSets);
            }

            // The storage is copied with ToList before pruning, because removing keys from a
            // dictionary while enumerating it throws InvalidOperationException. The other steps
            // use the same pattern.
            List<KeyValuePair<string, StringSets>> itemListForCheck = newContentModel.StringSetsStorage.ToList();
            foreach (KeyValuePair<string, StringSets> item in itemListForCheck)
            {
                if (!tempStringSetsDictionary.ContainsKey(item.Key))
                {
                    newContentModel.StringSetsStorage.Remove(item.Key);
                }
            }
        }

        static void parseSubscriptionItem(JSONNode contentStoreModel, Content newContentModel)
        {
            // Subscription items are keyed by ItemID; a repeated ItemID throws and stops parsing.
            JSONArray subscriptionItemArray = contentStoreModel[KEY_SUBSCRIPTION].AsArray;
            Dictionary<string, SubscriptionItem> tempSubscriptionItemDictionary = new Dictionary<string, SubscriptionItem>();

            foreach (JSONNode subscriptionNode in subscriptionItemArray)
            {
                SubscriptionItem newSubscriptionItem = new SubscriptionItem(subscriptionNode);
                tempSubscriptionItemDictionary.Add(newSubscriptionItem.ItemID, newSubscriptionItem);
                // The instance kept in the temporary dictionary serves only as a record of seen
                // IDs; the model receives a separate instance built from the same node.
                newContentModel.AddSubscriptionItemToInstance(new SubscriptionItem(subscriptionNode));
            }

            List<KeyValuePair<string, SubscriptionItem>> itemListForCheck = newContentModel.subscriptionItems.ToList();
            foreach (KeyValuePair<string, SubscriptionItem> item in itemListForCheck)
            {
                if (!tempSubscriptionItemDictionary.ContainsKey(item.Key))
                {
                    newContentModel.subscriptionItems.Remove(item.Key);
                }
            }
        }

        static void parseTracks(JSONNode contentStoreModel, Content newContentModel)
        {
            // Tracks are keyed by TrackId, and pruning removes any SoundTracks entry whose key did
            // not come in this JSON.
            JSONArray trackArray = contentStoreModel[KEY_TRACKS].AsArray;
            Dictionary<string, Soundtrack> tempTrackDictionary = new Dictionary<string, Soundtrack>();

            foreach (JSONNode trackNode in trackArray)
            {
                Soundtrack newTrack = new Soundtrack(trackNode);
                tempTrackDictionary.Add(newTrack.TrackId, newTrack);
                newContentModel.AddTrackToInstance(newTrack);
            }

            List<KeyValuePair<string, Soundtrack>> itemListForCheck = newContentModel.SoundTracks.ToList();
            foreach (KeyValuePair<string, Soundtrack> item in itemListForCheck)
            {
                if (!tempTrackDictionary.ContainsKey(item.Key))
                {
                    newContentModel.SoundTracks.Remove(item.Key);
                }
            }
        }

        static void parseNetworks(JSONNode contentStoreModel, Content newContentModel)
        {
            // Networks are keyed by NetworkName. Pruning compares the Networks dictionary keys
            // against those names, so an entry is kept only if its key equals a name listed in
            // this JSON.
            JSONArray networksArray = contentStoreModel[KEY_NETWORKS].AsArray;
            Dictionary<string, NetworkInfo> tempNetworkDictionary = new Dictionary<string, NetworkInfo>();

            foreach (JSONNode networkNode in networksArray)
            {
                NetworkInfo newNetwork = new NetworkInfo(networkNode);
                tempNetworkDictionary.Add(newNetwork.NetworkName, newNetwork);
                newContentModel.AddNetworkToInstance(newNetwork);
            }

            List<KeyValuePair<string, NetworkInfo>> itemListForCheck = newContentModel.Networks.ToList();
            foreach (KeyValuePair<string, NetworkInfo> item in itemListForCheck)
            {
                if (!tempNetworkDictionary.ContainsKey(item.Key))
                {
                    newContentModel.Networks.Remove(item.Key);
                }
            }
        }

        static void parsePictureSets(JSONNode contentStoreModel, Content newContentModel)
        {
            // Picture sets are keyed by Alias. Unlike the other steps, a repeated alias does not
            // throw.
            JSONArray pictureSetsArray = contentStoreModel[KEY_PICTURE_SETS].AsArray;

            Dictionary<string, PictureSet> tempPictureSetsDictionary = new Dictionary<string, PictureSet>();
            tempPictureSetsDictionary.Clear();

            foreach (JSONNode pictureSetNode in pictureSetsArray)
            {
                PictureSet newPictureSet = new PictureSet(pictureSetNode);

                // The first set with a given alias wins; later duplicates are logged and never
                // reach the model.
                if (!tempPictureSetsDictionary.ContainsKey(newPictureSet.Alias))
                {
                    tempPictureSetsDictionary.Add(newPictureSet.Alias, newPictureSet);
                    newContentModel.AddPictureSetToInstance(newPictureSet);
                }
                else
                {
                    Debug.Log("ALIAS Already Exists in Dictionary = !!!!!!!!!!!" + newPictureSet.Alias);
                }
            }

            // For example, if the model holds aliases A and B and the JSON lists B and C, both B
            // and C pass through AddPictureSetToInstance and then A is removed.
            List<KeyValuePair<string, PictureSet>> itemListForCheck = newContentModel.PictureSets.ToList();
            foreach (KeyValuePair<string, PictureSet> item in itemListForCheck)
            {
                if (!tempPictureSetsDictionary.ContainsKey(item.Key))
                {
                    newContentModel.PictureSets.Remove(item.Key);
                }
            }
        }

        static void parseRibbons(JSONNode contentStoreModel, Content newContentModel)
        {
            // Ribbons are keyed by RibbonID; a repeated RibbonID throws and stops this step and
            // the remaining ones.
            JSONArray ribbonArray = contentStoreModel[KEY_RIBBONS].AsArray;
            Dictionary<string, StoreCoverRibbon> tempRibbonDictionary = new Dictionary<string, StoreCoverRibbon>();

            foreach (JSONNode ribbonNode in ribbonArray)
            {
                StoreCoverRibbon newRibbon = new StoreCoverRibbon(ribbonNode);
                tempRibbonDictionary.Add(newRibbon.RibbonID, newRibbon);
                newContentModel.AddRibbonToInstance(newRibbon);
            }

            List<KeyValuePair<string, StoreCoverRibbon>> itemListForCheck = newContentModel.StoreCoverRibbons.ToList();
            foreach (KeyValuePair<string, StoreCoverRibbon> item in itemListForCheck)
            {
                if (!tempRibbonDictionary.ContainsKey(item.Key))
                {
                    newContentModel.StoreCoverRibbons.Remove(item.Key);
                }
            }
        }

        static void parseOffers(JSONNode contentStoreModel, Content newContentModel)
        {
            // Offers are keyed by Alias; a repeated alias throws here, unlike in parsePictureSets.
            JSONArray offersArray = contentStoreModel[KEY_OFFERS].AsArray;
            Dictionary<string, StoreOffer> tempOffersDictionary = new Dictionary<string, StoreOffer>();

            foreach (JSONNode offersNode in offersArray)
            {
                StoreOffer newOffer = new StoreOffer(offersNode);
                tempOffersDictionary.Add(newOffer.Alias, newOffer);
                newContentModel.AddStoreOfferToInstance(newOffer);
            }

            List<KeyValuePair<string, StoreOffer>> itemListForCheck = newContentModel.StoreOffers.ToList();
            foreach (KeyValuePair<string, StoreOffer> item in itemListForCheck)
            {
                if (!tempOffersDictionary.ContainsKey(item.Key))
                {
                    newContentModel.StoreOffers.Remove(item.Key);
                }
            }
        }

        static void parseBundles(JSONNode contentStoreModel, Content newContentModel)
		{
			// Bundles are keyed by BundleID; pruning drops StoreBundles entries absent from this
			// JSON.
			JSONArray bundlesArray = contentStoreModel[KEY_BUNDLES].AsArray;
			Dictionary<string, StoreBundle> tempBundlesDictionary = new Dictionary<string, StoreBundle>();

			foreach (JSONNode bundleNode in bundlesArray)
			{
				StoreBundle newBundle = new StoreBundle(bundleNode);
				tempBundlesDictionary.Add(newBundle.BundleID, newBundle);
				newContentModel.AddBundleToInstance(newBundle);
			}
			List<KeyValuePair<string, StoreBundle>> itemListForCheck = newContentModel.StoreBundles.ToList();
			foreach (KeyValuePair<string, StoreBundle> item in itemListForCheck)
			{
				if (!tempBundlesDictionary.ContainsKey(item.Key))
				{
					newContentModel.StoreBundles.Remove(item.Key);
				}
			}
		}

		static void parseStoreSection(JSONNode contentStoreModel, Content newContentModel)
		{
			// Sections run first in Parse and are keyed by SectionID. A section missing from the
			// new JSON is removed from StoreSections after the adds.
			JSONArray sectionsArray = contentStoreModel[KEY_SECTIONS].AsArray;
			Dictionary<string, StoreSection> tempStoreSectionsDictionary = new Dictionary<string, StoreSection>();

			foreach (JSONNode sectionNode in sectionsArray)
			{
				StoreSection newSection = new StoreSection(sectionNode);
				tempStoreSectionsDictionary.Add(newSection.SectionID, newSection);
				newContentModel.AddSectionToInstance(newSection);
			}

			List<KeyValuePair<string, StoreSection>> itemListForCheck = newContentModel.StoreSections.ToList();
			foreach (KeyValuePair<string, StoreSection> item in itemListForCheck)
			{
				if (!tempStoreSectionsDictionary.ContainsKey(item.Key))
				{
					newContentModel.StoreSections.Remove(item.Key);
				}
			}
		}

		static void parseTradingItems(JSONNode contentStoreModel, Content newContentModel)
		{
			// Trading items are keyed by ItemID. As with subscription items, a second instance
			// built from the same node is what the model receives.
			JSONArray tradingItemsArray = contentStoreModel[KEY_TRADING_ITEMS].AsArray;
			Dictionary<string, TradingItem> tempTradingItemsDictionary = new Dictionary<string, TradingItem>();

			foreach (JSONNode tradingItemNode in tradingItemsArray)
			{
				TradingItem newTradingItem = new TradingItem(tradingItemNode);
				tempTradingItemsDictionary.Add(newTradingItem.ItemID, newTradingItem);
				newContentModel.AddTradingItemToInstance(new TradingItem(tradingItemNode));
			}
			List<KeyValuePair<string, TradingItem>> itemListForCheck = newContentModel.TradingItems.ToList();
			foreach (KeyValuePair<string, TradingItem> item in itemListForCheck)
			{
				if (!tempTradingItemsDictionary.ContainsKey(item.Key))
				{
					newContentModel.TradingItems.Remove(item.Key);
				}
			}
		}

		static void parseStoreBanners(JSONNode contentStoreModel, Content newContentModel)
		{
			// Banners are keyed by BannerID. This step runs second, so a failure here also leaves
			// trading items and everything after them unparsed.
			JSONArray bannersArray = contentStoreModel[KEY_BANNERS].AsArray;
			Dictionary<string, StoreBanner> tempBannersDictionary = new Dictionary<string, StoreBanner>();

			foreach (JSONNode bannerNode in bannersArray)
			{
				StoreBanner newBanner = new StoreBanner(bannerNode);
				tempBannersDictionary.Add(newBanner.BannerID, newBanner);
				newContentModel.AddBannerToInstance(newBanner);
			}
			List<KeyValuePair<string, StoreBanner>> itemListForCheck = newContentModel.StoreBanners.ToList();
			foreach (KeyValuePair<string, StoreBanner> item in itemListForCheck)
			{
				if (!tempBannersDictionary.ContainsKey(item.Key))
				{
					newContentModel.StoreBanners.Remove(item.Key);
				}
			}
		}
	}
}
