/*
 * Keeps the store catalogue as one XML-saved object: dictionaries keyed by ID for subscription and
 * trading items, bundles, banners, picture sets, sections, cover ribbons, soundtracks, offers,
 * string sets and networks. A single shared instance is read through Instance, which asks
 * ContentLoader to load it from disk on first use, and many static getters check it and return
 * null or an empty result instead of failing. The Add*ToInstance methods insert unseen IDs and
 * otherwise change the stored entry: most merge with Update, bundles are replaced, and picture
 * sets merge only when newer. Picture sets can also come from the static Started, Completed and
 * MyImages sets, which are not saved. _onpurchaseItem ties this data to the UI after a purchase.
 */
using System;
using Analytics;
using UnityEngine;
using DLC.Marshalling;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace DLC
{
    public class Content
    {
        /// <summary>
        /// Backing field for Instance; ContentLoader.Load fills it through the setter.
        /// </summary>
        private static Content _instance;

        [XmlIgnore]
        public const string StartedAlias = "Started";
        [XmlIgnore]
        public const string CompletedAlias = "Completed";

        /// <summary>
        /// These special sets live outside PictureSets and outside the saved XML; GetPictureSet
        /// falls back to them after the store dictionary.
        /// </summary>
        [XmlIgnore]
        public static PictureSet Started;
        [XmlIgnore]
        public static PictureSet Completed;
        [XmlIgnore]
        public static PictureSet MyImages;

        [XmlIgnore]
        public static Picture LastUsed;

        [XmlIgnore]
        public static string LastOpenSection;

        /// <summary>
        /// RemovePreCompiledContentFromInstance removes the sections listed here once StoreSections
        /// has grown past them; being static, the list is not saved with the content.
        /// </summary>
        [XmlIgnore]
        public static List<StoreSection> precompiledStoreSectionStorage;

        public Content()
        {

        }

        /// <summary>
        /// Each dictionary below is serialized into the content file and keyed by the field its
        /// Add*ToInstance method reads, e.g. subscription items by ItemID, offers and picture sets
        /// by Alias, networks by NetworkName.
        /// </summary>
        public SerializableDictionary<string, SubscriptionItem>
            subscriptionItems = new SerializableDictionary<string, SubscriptionItem>();

        public SerializableDictionary<string, TradingItem>
            TradingItems = new SerializableDictionary<string, TradingItem>();

        public SerializableDictionary<string, StoreBundle>
            StoreBundles = new SerializableDictionary<string, StoreBundle>();

        public SerializableDictionary<string, StoreBanner>
            StoreBanners = new SerializableDictionary<string, StoreBanner>();

        public SerializableDictionary<string, PictureSet>
            PictureSets = new SerializableDictionary<string, PictureSet>();

        public SerializableDictionary<string, StoreSection>
            StoreSections = new SerializableDictionary<string, StoreSection>();

        public SerializableDictionary<string, StoreCoverRibbon>
            StoreCoverRibbons = new SerializableDictionary<string, StoreCoverRibbon>();

        public SerializableDictionary<string, Soundtrack>
            SoundTracks = new SerializableDictionary<string, Soundtrack>();

        public SerializableDictionary<string, StoreOffer>
            StoreOffers = new SerializableDictionary<string, StoreOffer>();

        public SerializableDictionary<string, StringSets>
            StringSetsStorage = new SerializableDictionary<string, StringSets>();
        public SerializableDictionary<string, NetworkInfo>
            Networks = new SerializableDictionary<string, NetworkInfo>();

        [XmlIgnore]
        public static Content Instance
        {
            // When nothing is loaded yet, ContentLoader.Load either reads the file or creates and
            // saves an empty Content, assigning it through the setter in both cases, so this
            // returns the freshly loaded object. Every static accessor below reads Instance, so
            // whichever runs first triggers that load.
            get
            {
                if (_instance == null)
                {
                    ContentLoader.Load();
                }
                return _instance;
            }
            set { _instance = value; }
        }

        [XmlIgnore]
        public static Dictionary<string, PictureSet> Regular
        {
            // Returns the live stored dictionary rather than a copy, so callers see later
            // additions; only a null Instance yields a throwaway empty one.
            get { return Instance == null ? new Dictionary<string, PictureSet>() : Instance.PictureSets; }
        }

        [XmlIgnore]
        public static Dictionary<string, StoreBundle> Bundles
        {
            get { return Instance == null ? new Dictionary<string, StoreBundle>() : Instance.StoreBundles; }
        }

        [XmlIgnore]
        public static SerializableDictionary<string, Soundtrack> Tracks
        {
            get { return Instance == null ? new SerializableDictionary<string, Soundtrack>() : Instance.SoundTracks; }
        }

        [XmlIgnore]
        public static bool IsEmpty
        {
            // True only when content is loaded and holds no store picture sets; Started, Completed
            // and MyImages are not counted.
            get { return Instance != null && Instance.PictureSets.Keys.Count == 0; }
        }

        /// <summary>
        /// A new SectionID is added; an existing one is merged into the stored object with Update,
        /// so references held elsewhere still point at the stored section.
        /// </summary>
        public void AddSectionToInstance(StoreSection section)
        {
            if (!StoreSections.ContainsKey(section.SectionID))
            {
                StoreSections.Add(section.SectionID, section);
            }
            else
            {
                StoreSections[section.SectionID].Update(section);
            }
        }


        public static void AddSection(StoreSection section)
        {
            Instance.AddSectionToInstance(section);
        }


        /// <summary>
        /// An existing bundle with the same BundleID is replaced by the new object instead of being
        /// merged with Update.
        /// </summary>
        public void AddBundleToInstance(StoreBundle bundle)
        {
            if (!StoreBundles.ContainsKey(bundle.BundleID))
            {
                StoreBundles.Add(bundle.BundleID, bundle);
            }
            else
            {
                StoreBundles[bundle.BundleID] = bundle;
            }
        }

        public void AddSubscriptionItemToInstance(SubscriptionItem item)
        {
            // Null or invalid items are dropped without changing the dictionary.
            if (item == null || !item.IsValid)
            {
                return;
            }

            if (!subscriptionItems.ContainsKey(item.ItemID))
            {
                subscriptionItems.Add(item.ItemID, item);
            }
            else
            {
                subscriptionItems[item.ItemID].Update(item);
            }
        }

        public void AddTrackToInstance(Soundtrack Track)
        {
            if (!SoundTracks.ContainsKey(Track.TrackId))
            {
                SoundTracks.Add(Track.TrackId, Track);
            }
            else
            {
                SoundTracks[Track.TrackId].Update(Track);
            }
        }

        public void AddNetworkToInstance(NetworkInfo networkInfo)
        {
            if (!Networks.ContainsKey(networkInfo.NetworkName))
            {
                Networks.Add(networkInfo.NetworkName, networkInfo);
            }
            else
            {
                Networks[networkInfo.NetworkName].Update(networkInfo);
            }
        }

        public void AddStringSetToInstance(StringSets stringSet)
        {
            if (!StringSetsStorage.ContainsKey(stringSet.SetId))
            {
                StringSetsStorage.Add(stringSet.SetId, stringSet);
            }
            else
            {
                StringSetsStorage[stringSet.SetId].Update(stringSet);
            }
        }
        
        public void RemovePreCompiledContentFromInstance()
        {
            // Only runs when StoreSections holds more entries than the precompiled list: with 5
            // stored and 3 precompiled, the 3 precompiled IDs are removed, leaving 2, and the list
            // is cleared so a later call finds nothing to do.
            if (precompiledStoreSectionStorage != null && StoreSections.Values.Count > precompiledStoreSectionStorage.Count)
            {
                foreach (StoreSection section in precompiledStoreSectionStorage)
                {
                    StoreSections.Remove(section.SectionID);
                }

                precompiledStoreSectionStorage.Clear();
            }
        }

        /// <summary>
        /// Acts on the static Instance, not on the object it is called on; AddBanner below works
        /// the same way.
        /// </summary>
        public void AddBundle(StoreBundle bundle)
        {
            Instance.AddBundleToInstance(bundle);
        }

        public static StoreBundle GetBundle(string bundleID)
        {
            if (Instance != null && !string.IsNullOrEmpty(bundleID) && Instance.StoreBundles.ContainsKey(bundleID))
            {
                return Instance.StoreBundles[bundleID];
            }
            return null;
        }

        public static StoreBundle GetBundleByTradingItemID(string tradingItemID)
        {
            // Linear scan over all bundles; the first match in enumeration order wins, and a null
            // or empty ID returns null without scanning.
            if (Instance != null && !string.IsNullOrEmpty(tradingItemID))
                foreach (StoreBundle item in Instance.StoreBundles.Values)
                {
                    if (item.TradingItemID == tradingItemID)
                    {
                        return item;
                    }
                }

            return null;
        }

        public void AddBannerToInstance(StoreBanner banner)
        {
            if (!StoreBanners.ContainsKey(banner.BannerID))
            {
                StoreBanners.Add(banner.BannerID, banner);
            }
            else
            {
                StoreBanners[banner.BannerID].Update(banner);
            }
        }

        public void AddBanner( StoreBanner banner ){
            Instance.AddBannerToInstance( banner );
        }
        
        public static StoreBanner GetBanner(string bannerID)
        {
            if (Instance != null && !string.IsNullOrEmpty(bannerID) && Instance.StoreBanners.ContainsKey(bannerID))
            {
                return Instance.StoreBanners[bannerID];
            }

            return null;
        }


        public void AddTradingItemToInstance(TradingItem tradingItem)
        {
            // Invalid trading items are skipped; valid ones are added or merged with Update by
            // ItemID.
            if (!tradingItem.IsValid)
            {
                return;
            }

            if (!TradingItems.ContainsKey(tradingItem.ItemID))
            {
                TradingItems.Add(tradingItem.ItemID, tradingItem);
            }
            else
            {
                TradingItems[tradingItem.ItemID].Update(tradingItem);
            }
        }

        public static void AddTradingItem(TradingItem tradingItem)
        {
            if (Instance != null)
            {
                Instance.AddTradingItemToInstance(tradingItem);
            }
        }

        public static TradingItem GetTradingItemByItemID(string itemID)
        {
            if (Instance != null && !string.IsNullOrEmpty(itemID) && Instance.TradingItems.ContainsKey(itemID))
            {
                return Instance.TradingItems[itemID];
            }
            return null;
        }

        public void AddRibbonToInstance(StoreCoverRibbon ribbon)
        {
            if (!StoreCoverRibbons.ContainsKey(ribbon.RibbonID))
            {
                StoreCoverRibbons.Add(ribbon.RibbonID, ribbon);
            }
            else
            {
                StoreCoverRibbons[ribbon.RibbonID].Update(ribbon);
            }
        }

        public static NetworkInfo GetNetwork(string NetworkName)
        {
            if (Instance != null && !string.IsNullOrEmpty(NetworkName))
            {
                if (Instance.Networks.ContainsKey(NetworkName))
                    return Instance.Networks[NetworkName];
            }
            return null;
        }

        public static StoreOffer GetStoreOffer(string alias)
        {
            if (Instance != null && !string.IsNullOrEmpty(alias) && Instance.StoreOffers.ContainsKey(alias))
            {
                return Instance.StoreOffers[alias];
            }
            return null;
        }

        public void AddStoreOfferToInstance(StoreOffer storeOffer)
        {
            if (!StoreOffers.ContainsKey(storeOffer.Alias))
            {
                StoreOffers.Add(storeOffer.Alias, storeOffer);
            }
            else
            {
                StoreOffers[storeOffer.Alias].Update(storeOffer);
            }
        }
        public static StoreCoverRibbon GetStoreCoverRibbon(string ribbonID)
        {
            if (Instance != null && !string.IsNullOrEmpty(ribbonID) && Instance.StoreCoverRibbons.ContainsKey(ribbonID))
            {
                return Instance.StoreCoverRibbons[ribbonID];
            }
            return null;
        }

        public void AddPictureSetToInstance(PictureSet pictureSet)
        {
            if (!PictureSets.ContainsKey(pictureSet.Alias))
            {
                PictureSets.Add(pictureSet.Alias, pictureSet);
            }

            else
            {
                // A stored set changes only for a strictly newer Version: stored 3 with incoming 3
                // is left untouched, while incoming 4 runs Update on the set's own fields and then
                // UpdatePictures on its pictures.
                if (PictureSets[pictureSet.Alias].Version < pictureSet.Version)
                {
                    PictureSets[pictureSet.Alias].Update(pictureSet);
                    PictureSets[pictureSet.Alias].UpdatePictures(pictureSet);
                }
            }
        }

        public static void AddPictureSet(PictureSet pictureSet)
        {
            if (Instance != null)
            {
                Instance.AddPictureSetToInstance(pictureSet);
            }
        }

        public static PictureSet GetPictureSet(string alias)
        {
            // Null or empty aliases return null before Instance is read. Lookup order is the store
            // dictionary, then Completed, Started and MyImages, so a store set sharing an alias
            // with one of those hides it.
            if(string.IsNullOrEmpty(alias))
            {
                return null;
            }

            bool isPictureSetFromStore = Instance.PictureSets.ContainsKey(alias);

            if (isPictureSetFromStore)
            {
                return Instance.PictureSets[alias];
            }

            if (Completed != null && alias == Completed.Alias)
            {
                return Completed;
            }

            if (Started != null && alias == Started.Alias)
            {
                return Started;
            }

            if (MyImages != null && alias == MyImages.Alias)
            {
                return MyImages;
            }

            return null;
        }

        public static Picture GetPictureByAliasAndIndex(string alias, int index)
        {
            if (Instance == null)
            {
                return null;
            }

            // Goes through GetPictureSet, so the special sets are reachable here too; the set's
            // own method receives both alias and index.
            PictureSet pictureSet = GetPictureSet(alias);
            return pictureSet == null ? null : pictureSet.GetPictureByAliasAndIndex(alias, index);
        }

        public static PictureSet GetPictureSetByProductID(string productID)
        {
            // Returns the first store set in enumeration order whose ProductID equals productID;
            // the special sets are not searched.
            foreach (PictureSet pictureSet in Regular.Values)
            {
                if (pictureSet.ProductID == productID)
                {
                    return pictureSet;
                }
            }
            return null;
        }

        public static CongratulationsBanner GetCongratulationsBannerInfo(string bannerKey)
        {
            if (Instance == null || string.IsNullOrEmpty(bannerKey)
                || !Instance.StringSetsStorage.ContainsKey(bannerKey))
            {
                return new CongratulationsBanner();
            }
            var items = Instance.StringSetsStorage[bannerKey].Items;
            // All four keys must be present. The constructor takes them in the order url, slot,
            // banner_type, banner_size, and any exception it throws yields a default banner, so
            // this method never returns null.
            if (items.ContainsKey("url") &&
                items.ContainsKey("banner_size") && items.ContainsKey("slot") && items.ContainsKey("banner_type"))
            {
                try
                {
                    return new CongratulationsBanner(items["url"], items["slot"],
                        items["banner_type"], items["banner_size"]);
                }
                catch
                {
                    return new CongratulationsBanner();
                }
            }
            return new CongratulationsBanner();
        }

        public static List<StoreBanner> GetInterceptorsFor(string itemID)
        {
            if (Instance == null)
            {
                return new List<StoreBanner>();
            }

            // Builds a new list of banners whose CanIntercept accepts itemID; changing the list
            // does not touch the dictionary.
            return Instance.StoreBanners.Where(kvp => kvp.Value.CanIntercept(itemID)).Select(kvp => kvp.Value).ToList();
        }

        public static List<StoreOffer> GetOffersFor(string itemID)
        {
            if (Instance == null)
            {
                return new List<StoreOffer>();
            }

            // Matches on the ItemID of each offer's TradingItem, not on the offer's Alias key.
            return Instance.StoreOffers.Where(kvp => kvp.Value.TradingItem.ItemID == itemID).Select(kvp => kvp.Value).ToList();
        }

        public static PictureSet GetActivePictureSet()
        {
            // The alias comes from GameState.PictureSetAlias and may resolve to one of the special
            // sets.
            return Instance == null ? null : GetPictureSet(GameState.PictureSetAlias);
        }

        public static bool IsSetRegular(string key)
        {
            // Only the store dictionary counts, so Started, Completed and MyImages are never
            // regular.
            return Instance == null ? false : Regular.ContainsKey(key);
        }

        public static bool HasSetStatus(string key, PictureSetStatus status)
        {
            // An alias that names no known set has no status.
            PictureSet set = Instance == null ? null : GetPictureSet(key);
            // Resolves through GetPictureSet, so the special sets can match a status here even
            // though IsSetRegular rejects them.
            return set != null && set.Status == status;
        }

        /// <summary>
        /// Refreshes package UI after a purchase based on the active page. silent suppresses
        /// rebuilds, and autoload allows a download request for the shown set. The subscription
        /// refresh and button update at the end run on every call, whatever page is shown.
        /// </summary>
        public void _onpurchaseItem(bool silent, bool autoload = true)
        {
            // An empty code makes GetPictureSet return null, so both page branches below run only
            // when ActivePage exists.
            string selectedPack = UIManager.Instance != null && UIManager.Instance.ActivePage != null ?
                UIManager.Instance.ActivePage.code : string.Empty;

            PictureSet set = Content.GetPictureSet(selectedPack);
            if(set != null && UIManager.Instance != null && UIManager.Instance.ActivePage.GetType() == typeof(PreviewPageBehaviour))
            {
                Debug.Log("\t\t\t" + set.Alias);
                // A download is requested only for a set that can be downloaded, whose files are
                // missing, and only when autoload is set.
                if (set.CouldBeDownloaded && !set.FilesFound && autoload && UIManager.Instance != null)
                {
                    UIManager.Instance.DownloadRequired(set.Alias);
                }
                PackageBehavior._UpdatePackageStatus(set);
                if (!silent)
                {
                    UIManager.Instance.RebuildPackage(true);
                }
            }
            else if (set != null && UIManager.Instance != null && UIManager.Instance.ActivePage.GetType() == typeof(ShowcasePageBehaviour))
            {
                // On the showcase page a silent call still rebuilds when the active set is the
                // image of the day or its files are present.
                if (!silent || (Content.GetActivePictureSet() != null && (Content.GetActivePictureSet().IsImageOfTheDay || Content.GetActivePictureSet().FilesFound)))
                {
                    UIManager.Instance.RebuildPackage(true);
                }
            }

            // Every subscription set recomputes its status and is reported to the UI, whichever
            // set was bought.
            foreach (var currentPictureSet in PictureSets.Values)
            {
                if (currentPictureSet.isForSubscription)
                {
                    currentPictureSet.UpdateStatus();
                    if (UIManager.Instance != null)
                    {
                        UIManager.Instance.PackageStatusChanged(currentPictureSet);
                    }
                }
            }

            SubscribeButtonBehavior.UpdateButtonState();
        }
    }
}
